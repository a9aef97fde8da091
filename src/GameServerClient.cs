/*
 * Wraps the game's server calls behind a registration gate. SendProfile, PushHighscore,
 * LoadHighscores and Assets first run Register, and make their own HTTPClient request only when it
 * reports true. Register sends the player's UID once and records success on DataModel.PlayerInfo.
 * Save, Load and Ping go to ParseServer instead and skip registration. The static
 * DataModel.isRegistering flag is set while a registration request is in flight. Register,
 * SendProfile and PushHighscore read a boolean field from the JSON reply and report false on any
 * failure.
 */
using UnityEngine;
using System.Collections.Generic;

using WWWCallback = Loom.WWWCallback;
using CodeStage.AntiCheat.ObscuredTypes;
using ObreDor;
using ObreDor.Social;
using Facebook.MiniJSON;

public class GameServerClient
{
	public static void Register(System.Action<bool> callback = null)
	{
		// An already registered player gets true at once. A caller that arrives while another
		// registration is pending gets false immediately instead of waiting for that reply.
		if(DataModel.PlayerInfo.IsRegistered)
		{
			callback.CallCallback(true);
			return;
		}
		else if(DataModel.isRegistering)
		{
			callback.CallCallback(false);
			return;
		}
		
		RegisterHTTP(callback);
	}

	private static void RegisterHTTP(System.Action<bool> callback = null)
	{
		PlayerInfo info = DataModel.PlayerInfo;
		// Set before the request. Both the error branch and the finally block clear it, so any
		// reply, failed or successful, resets it.
		DataModel.isRegistering = true;

		HTTPClient.Register(PlayerInfo.UID, (Result<string> result) =>
		{
			if(result.HasError)
			{
				DataModel.isRegistering = false;
				callback.CallCallback(false);
				return;
			}

			bool success = false;

			try
			{
				// A body that is not a JSON object, or one missing "register", throws inside the
				// try. The catch logs it and success stays false, so the callback still gets a
				// definite answer.
				var response = Json.Deserialize(result.value) as Dictionary<string, object>;
				success = System.Convert.ToBoolean(response["register"]);
				info.IsRegistered = success;
			}
			catch(System.Exception ex)
			{
				Debug.LogWarning(ex.Message);
			}
			finally
			{
				DataModel.isRegistering = false;
				callback.CallCallback(success);
			}
		});
	}

	public static void Save(string payload, System.Action<bool> callback = null)
	{
		// Players flagged as cheaters never reach the server; their callback just gets false.
		if (DataModel.PlayerInfo.IsCheater) 
		{
			callback.CallCallback(false);
			return;
		}


		// The social id is optional: with no offline social player, null is passed on to
		// ParseServer.
		SocialPlayer me = SocialNetworkManager.CurrentSocial.GetOfflineMe;
		string socialId = null;
		if (me != null) {
			socialId = me.Id;
		}

		ParseServer.SaveProgress (PlayerInfo.UID, payload, callback, socialId);
	}

	public static void Load(System.Action<string> callback)
	{
		ParseServer.GetProgress(PlayerInfo.UID, callback);
	}

	public static void SendProfile(System.Action<bool> callback = null)
	{
		Register((bool result) =>
		{
			if(!result)
			{
				callback.CallCallback(false);
				return;
			}

			PlayerInfo info = DataModel.PlayerInfo;

			string country = info.Country;
			string pushToken = info.PushToken;
			string name = info.PlayerName;
			string version = BundleUtilities.BundleVersion;
			SocialPlayer me = SocialNetworkManager.CurrentSocial.GetOfflineMe;
			string fbId = me != null ? me.Id : null;

			HTTPClient.SendProfile(country, pushToken, name, version, fbId, (Result<string> sendResult) =>
			{
				if(sendResult.HasError)
				{
					callback.CallCallback(false);
					return;
				}

				bool success = false;

				try
				{
					var response = Json.Deserialize(sendResult.value) as Dictionary<string, object>;
					// Success is read from the reply's "save" field. IsProfileSent is only
					// assigned when parsing gets this far without throwing.
					success = System.Convert.ToBoolean(response["save"]);
					info.IsProfileSent = success;
				}
				catch(System.Exception ex)
				{
					Debug.LogWarning(ex.Message);
				}
				finally
				{
					callback.CallCallback(success);
				}
			});
		});
	}

	public static void PushHighscore(string raceId, ObscuredInt highScore, string data, System.Action<bool> callback)
	{
		Register((bool result) =>
		{
			if(!result)
			{
				callback.CallCallback(false);
				return;
			}

			HTTPClient.PushHighscore(raceId, highScore, data, (Result<string> pushResult) =>
			{
				if(pushResult.HasError)
				{
					callback.CallCallback(false);
					return;
				}

				bool success = false;

				try
				{
					var response = Json.Deserialize(pushResult.value) as Dictionary<string, object>;
					success = System.Convert.ToBoolean(response["save"]);

				}
				catch(System.Exception ex)
				{
					Debug.LogWarning(ex.Message);
				}
				finally
				{
					callback.CallCallback(success);
				}
			});
		});
	}

	public static void LoadHighscores(WWWCallback callback)
	{
		Register((bool result) =>
		{
			if(!result)
			{
				// Callers using a WWWCallback learn of a failed registration as an error Result
				// whose value and message are both null.
				CallError(callback);
				return;
			}
			
			HTTPClient.LoadHighscores(callback);
		});
	}

	public static void Ping(System.Action<Dictionary<string, object>> callback)
	{
		ParseServer.GetPrizes(PlayerInfo.UID, callback);
	}

	public static void Assets(WWWCallback callback)
	{
		Register((bool result) =>
		{
			if(!result)
			{
				CallError(callback);
				return;
			}
			
			HTTPClient.Assets(callback);
		});
	}

	public static void CallError(WWWCallback callback, string error = null)
	{
		if(callback != null) callback(new Result<string>(null, error));
	}
}
