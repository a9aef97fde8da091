/*
 * Wraps calls to Parse Cloud Code functions for ghost racing, leaderboards, saved progress and
 * prizes. Each method builds a parameter dictionary and calls the named cloud function
 * asynchronously. It then continues on the Unity main thread through OnMainThread, converts
 * returned objects into game types where needed, and hands the result to the caller's callback
 * through CallCallback. The ghost, progress and prize methods are static, while the leaderboard
 * methods are instance methods and need a ParseServer component. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using ObreDor.Constants;
using Parse;
using UnityEngine;
using MiniJSON;

namespace ObreDor.Social
{
    public class ParseServer : MonoBehaviour 
    {
		//GHOSTRACING
		public static void SaveUserGhost(Dictionary<string, object> data, Action<bool> callback)
		{
            ParseCloud.CallFunctionAsync<bool>("saveUserGhost", data)
                .OnMainThread()
                .Then(t => {
                    // The short-circuit order reads t.Result only after the task is known to have
                    // completed without fault or cancellation, so a failed upload reaches the
                    // callback as false.
                    bool result = (t.IsCompleted && !t.IsFaulted && !t.IsCanceled && t.Result ? true : false);
                    callback.CallCallback(result);
                });
		}

		public static void GetUserGhosts(IEnumerable<string> ids, Action<List<PVPData>> callback)
		{		
			var pars = new Dictionary<string, object>{{"userIds", ids}};
			// The list is created before the call and filled inside the continuation, so it is
			// complete only when the callback runs.
			List<PVPData> result = new List<PVPData>();
            ParseCloud.CallFunctionAsync<List<object>>("getUserGhosts", pars)
                .OnMainThread()
                .Then( t => {
			    	// Each ghost arrives as a ParseObject whose "data" field holds a serialized
			    	// PVPData. Entries of any other type are skipped, so the list can be shorter
			    	// than ids.
			    	foreach (var data in t.Result)
						{
							if(data as ParseObject == null)
								continue;
							ParseObject po = data as ParseObject;
							var userData = PVPData.DataFromDictionary(po.Get<Dictionary<string, object>>("data"));
							result.Add(userData);
						}
			    	callback.CallCallback(result);
				});
		}
		
		public static void GetGhostResults(IEnumerable<string> ids, Action<List<GhostTime>> callback)
		{		
			// The seed is read from WellalorConfig under "multiplayer_seed", with 0 when absent,
			// and sent with the user ids.
			var seed = WellalorConfig.Get<int>("multiplayer_seed", 0);
			var pars = new Dictionary<string, object>
				{
					{"userIds", ids},
					{"seed", seed}
				};
            ParseCloud.CallFunctionAsync<List<object>>("getGhostResults", pars)
                .OnMainThread()
                .Then(t => {
                    var currents = new List<GhostTime>();
                    // Non-ParseObject entries are dropped, and each remaining object is parsed by
                    // GhostTime.DataFromDictionary. The two top-list queries below use the same
                    // conversion.
                    foreach (var data in t.Result)
                    {
                        if (data as ParseObject == null) continue;
                        ParseObject obj = data as ParseObject;
                        GhostTime current = GhostTime.DataFromDictionary(obj);
                        currents.Add(current);
                    }
                    callback.CallCallback(currents);
                });
		}
		
		public static void GetGhostTopResults(string meId, Action<List<GhostTime>> callback)
		{
            // The current social network's name is sent with the user id, so top lists are
            // requested per social network.
            var pars = new Dictionary<string, object>
                {
                	{"userId", meId},
					{"socialType", SocialNetworkManager.CurrentSocial.name},
                };
            ParseCloud.CallFunctionAsync<List<object>>("getGhostTops", pars)
                .OnMainThread()
                .Then(t => {
                    var currents = new List<GhostTime>();
                    foreach (var data in t.Result)
                    {
                        if (data as ParseObject == null) continue;
                        ParseObject obj = data as ParseObject;
                        GhostTime current = GhostTime.DataFromDictionary(obj);
                        currents.Add(current);
                    }
                    callback.CallCallback(currents);
                });
		}
		
		public static void GetGhostRatingTopResults(string meId, Action<List<GhostTime>> callback)
		{
            var pars = new Dictionary<string, object>
                {
                	{"userId", meId},
					{"socialType", SocialNetworkManager.CurrentSocial.name},
                };
            // This differs from GetGhostTopResults only in calling "getGhostRating".
            ParseCloud.CallFunctionAsync<List<object>>("getGhostRating", pars)
                .OnMainThread()
                .Then(t => {
                    var currents = new List<GhostTime>();
                    foreach (var data in t.Result)
                    {
                        if (data as ParseObject == null) continue;
                        ParseObject obj = data as ParseObject;
                        GhostTime current = GhostTime.DataFromDictionary(obj);
                        currents.Add(current);
                    }
                    callback.CallCallback(currents);
                });
		}
		
		public static void GetGhostRivals(string meId, string carId, Action<GhostTimeExtended, GhostTimeExtended> callback)
		{
            var pars = new Dictionary<string, object>
                {
                	{"userId", meId},
                	{"carId", carId}
                };
            ParseCloud.CallFunctionAsync<object>("findRivals", pars)
                .OnMainThread()
                .Then(t => {
                    // The result is read as a dictionary with "me" and "rival" entries, each a
                    // ParseObject. They are parsed into GhostTimeExtended and passed to the
                    // callback in that order.
                    var data = t.Result as Dictionary<string, object>;
                    var me = GhostTimeExtended.DataFromDictionary(data["me"] as ParseObject);
                    var rival = GhostTimeExtended.DataFromDictionary(data["rival"] as ParseObject);
                    callback.CallCallback(me, rival);
                });
		}
		
		public static void FinishResults(string meId, string otherId, float result, Action<long> callback)
		{
			// meId is always sent as winnerId and otherId as loserId. The outcome itself travels
			// in result, which PVPChallengeFinishWindow sets to 1 for a win, 0.5 for a draw and 0
			// for a loss.
			var pars = new Dictionary<string, object>
                {
                	{"winnerId", meId},
                	{"loserId", otherId},
                	{"result", result}
                };
            ParseCloud.CallFunctionAsync<long>("finishChallenge", pars)
                .OnMainThread()
                .Then(t => {
                    callback.CallCallback(t.Result);
                });
		}
		
		//LEADERBOARD
        public void SaveUser(LeaderboardUser player, Action<ParseObject> callback)
        {           
        	// player.Save() supplies the parameter dictionary for updateUser, and the callback
        	// receives the ParseObject the cloud function returns.
        	var pars = player.Save();
		    ParseCloud.CallFunctionAsync<ParseObject>("updateUser", pars)
                .OnMainThread()
                .Then(t => {
		    		callback.CallCallback(t.Result);
				});
		}
        
        public void SaveWeeklyResult(string id, int result, Action<ParseObject> callback)
        {
			var pars = new Dictionary<string, object>{{"userId", id}, {"result", result}};
			ParseCloud.CallFunctionAsync<ParseObject>("updateWeeklyResult", pars)
                .OnMainThread()
                .Then(t => {
		    		callback.CallCallback(t.Result);
				});
        }
        
        public void GetWeeklyResult(string id, IEnumerable<string> ids, Action<Dictionary<string, object>> callback)
        {
			var pars = new Dictionary<string, object>{{"userId", id}, {"userIds", ids}};
		    ParseCloud.CallFunctionAsync<Dictionary<string, object>>("getUserPrizes", pars)
                .OnMainThread()
                .Then(t => {
		    		callback.CallCallback(t.Result);
				});
        }
        
        public void GetUsers(IEnumerable<string> ids, string orderKey, Action<List<ParseObject>> callback)
        {
        	var pars = new Dictionary<string, object>{{"userIds", ids}, {"orderKey", orderKey}};
		    ParseCloud.CallFunctionAsync<List<object>>("getUsers", pars)
                .OnMainThread()
                .Then(t => {
		    		var result = new List<ParseObject>();
		    		// Unlike the ghost queries, this does not skip entries that are not
		    		// ParseObjects. The as cast turns them into null, so the list keeps one
		    		// element per returned item.
		    		foreach (var data in t.Result)
    				{
    					result.Add(data as ParseObject);
    				}
		    		callback.CallCallback(result);
				});
        }
		
		//User Progress
		public static void SaveProgress(string id, string userSave, Action<bool> callback, string socialId = null)
		{
			// socialId defaults to null but is still sent as a key, so the cloud function always
			// receives all three parameters.
			var pars = new Dictionary<string, object>{{"userId", id}, {"save", userSave}, {"socialId", socialId}};
            ParseCloud.CallFunctionAsync<bool>("saveProgress", pars)
                .OnMainThread()
                .Then(t => {
					// Fault or cancellation maps to false before t.Result is read, so a failed
					// save reports false.
					callback.CallCallback(!t.IsFaulted && !t.IsCanceled && t.Result);
				});
		}
		
		public static void HasProgress(string id, Action<bool> callback)
		{
			var pars = new Dictionary<string, object>{{"userId", id}};
            ParseCloud.CallFunctionAsync<bool>("isProgressFound", pars)
                .OnMainThread()
                .Then(t => {
					// This uses the same mapping as SaveProgress, so a faulted or canceled call
					// reports false, the same as no progress found.
					callback.CallCallback(!t.IsFaulted && !t.IsCanceled && t.Result);
				});
		}

		public static void GetProgress(string id, Action<string> callback)
		{
			var pars = new Dictionary<string, object>{{"userId", id}};
			ParseCloud.CallFunctionAsync<string>("getProgress", pars)
                .OnMainThread()
                .Then(t => {
					// The callback receives the returned string unparsed.
					callback.CallCallback(t.Result);
				});
		}

		public static void GetPrizes(string id, Action<Dictionary<string, object>> callback)
		{
			var pars = new Dictionary<string, object>
				{
					{"userId", id}
				};
			// Prizes are fetched through the "ping" cloud function, and its result dictionary is
			// passed on unchanged.
			ParseCloud.CallFunctionAsync<Dictionary<string, object>>("ping", pars)
                .OnMainThread()
                .Then(t => {
					callback.CallCallback(t.Result);
				});
		}

		public static void GetPrizeForBeingInvited(string userId, Action<Dictionary<string, object>> callback)
		{
			var pars = new Dictionary<string, object>{{"userId", userId}};
			ParseCloud.CallFunctionAsync<Dictionary<string, object>>("getPrizeForBeingInvited", pars)
                .OnMainThread()
                .Then(t => {
					callback.CallCallback(t.Result);
				});
		}
	}
}
