/*
 * Ties the current social network's login to the Parse-backed leaderboard. On each LoggedIn event
 * it fetches the player, saves them through parseServer as meUser, grants the one-time first-login
 * gold and checks for an invite prize, then sets Logined and raises OnLoginComplete. The handlers
 * are re-attached whenever SocialNetworkManager switches networks, and the component is registered
 * in the instance pool while it lives. Friend tops and weekly prizes combine friend ids from the
 * network with parseServer queries.
 */
namespace ObreDor.Social
{
    using global::Parse;
    using CodeStage.AntiCheat.ObscuredTypes;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class ServerLeaderboards : MonoBehaviour, IInstance
    {
        private ISocialNetwork currentSocialNetwork;

        /// <summary>
        /// Set only after a successful GetMe in HandleLogin; GetFriendTops reads meUser.userId, so
        /// it needs a completed login first.
        /// </summary>
        public LeaderboardUser meUser;

        public ParseServer parseServer;

        private const string PREFS_FIRST_TIME = "PARSE_FIRST_TIME";

        /// <summary>
        /// Starts with an empty handler so the event has a handler even with no subscribers.
        /// </summary>
        public event Action<ServerLeaderboards> OnLoginComplete = leaderboards => { };

        public bool Logined { get; private set; }

        public void Awake()
        {
            this.AddToPool();
        }

        private void Start()
        {
            SocialNetworkManager.SocialNetworkChanged += this.HandleSocialNetworkChanged;
            // Called once by hand because ChooseSocialNetwork does not raise SocialNetworkChanged
            // for the first selection.
            this.HandleSocialNetworkChanged();
        }

        private void HandleSocialNetworkChanged()
        {
            // A login on the previous network no longer counts, so Logined waits for the new
            // network's LoggedIn.
            this.Logined = false;
            this.Subscribe();
        }

        private void HandleLoggedOut(ISocialNetwork network)
        {
            this.Logined = false;
        }

        private void Subscribe()
        {
            // Detaching first keeps the handlers from being added twice to the same network, which
            // would run HandleLogin twice per login.
            this.Unsubscribe();
            this.currentSocialNetwork = SocialNetworkManager.CurrentSocial;
            this.currentSocialNetwork.LoggedIn += this.HandleLogin;
            this.currentSocialNetwork.LoggedOut += this.HandleLoggedOut;
        }

        private void Unsubscribe()
        {
            if (this.currentSocialNetwork != null)
            {
                this.currentSocialNetwork.LoggedIn -= this.HandleLogin;
                this.currentSocialNetwork.LoggedOut -= this.HandleLoggedOut;
            }
        }

        public void OnDestroy()
        {
            this.Unsubscribe();
            SocialNetworkManager.SocialNetworkChanged -= this.HandleSocialNetworkChanged;
            this.RemoveFromPool();
        }

        private List<string> GetFriends(IEnumerable<SocialPlayer> source)
        {
            List<string> list = new List<string>();
            foreach (SocialPlayer player in source)
            {
                list.Add(player.Id);
            }
            return list;
        }

        public void GetFriendTops(Action<Result<List<LeaderboardUser>>> callback)
        {
            ISocialNetwork network = SocialNetworkManager.CurrentSocial;
            network.GetFriendsInGame(delegate (Result<List<SocialPlayer>> result) {
                if (result.HasError)
                {
                    callback.CallCallback<Result<List<LeaderboardUser>>>(Result<List<LeaderboardUser>>.RaiseError(result.error));
                }
                else
                {
                    List<string> user_ids = this.GetFriends(result.value);
                    // The player's own id is added so they appear in the same table as their
                    // friends.
                    user_ids.Add(this.meUser.userId);
                    this.parseServer.GetUsers(user_ids, "maxResultTrack1", delegate (List<ParseObject> parseUsers) {
                        List<LeaderboardUser> users = new List<LeaderboardUser>();
                        foreach (ParseObject obj in parseUsers)
                        {
                            // Each Parse object becomes a LeaderboardUser through its
                            // field-copying constructor.
                            users.Add(new LeaderboardUser(obj));
                        }
                        callback.CallCallback<Result<List<LeaderboardUser>>>(new Result<List<LeaderboardUser>>(users, null));
                    });
                }
            }, true);
        }

        private void HandleLogin(ISocialNetwork network)
        {
            // On a GetMe error nothing happens: meUser is unchanged, Logined stays false and
            // OnLoginComplete is not raised.
            network.GetMe(delegate (Result<SocialPlayer> result) {
                if (!result.HasError)
                {
                    PlayerInfo info = InstancePool.Get<PlayerInfo>();
                    this.meUser = new LeaderboardUser(result.value, info);
                    this.parseServer.SaveUser(this.meUser, delegate (ParseObject parseObj) {
                        // The ObscuredPrefs key is set before the gold is added, so the reward is
                        // given once per device; 15000 is the fallback passed to
                        // WellalorConfig.Get.
                        if (!ObscuredPrefs.HasKey("PARSE_FIRST_TIME"))
                        {
                            ObscuredPrefs.SetInt("PARSE_FIRST_TIME", 1);
                            int rewardGold = WellalorConfig.Get<int>("first_login_social_reward", 15000);
                            info.Gold = info.Gold + rewardGold;
                        }
                        // The invite-prize lookup is not awaited: Logined and OnLoginComplete are
                        // set straight after it starts.
                        ParseServer.GetPrizeForBeingInvited(result.value.Id, delegate (Dictionary<string, object> dictionary) {
                            if ((dictionary != null) && dictionary.ContainsKey("value"))
                            {
                                int value = Convert.ToInt32(dictionary["value"]);
                                // The reward window is shown only for a positive value that
                                // PromocodeManager accepts as an addPremium action.
                                if ((value > 0) && PromocodeManager.ApplyAction("addPremium", dictionary))
                                {
                                    GameAnalyticsEvents.Report("come from user invite", null);
                                    Windows.Show(WindowType.RewardWindow, false);
                                }
                            }
                        });
                        this.Logined = true;
                        this.OnLoginComplete.CallCallback<ServerLeaderboards>(this);
                    });
                }
            }, true);
        }

        public void UpdateWeeklyResult(int result, Action<bool> callback)
        {
            // Without a login, or if the calls above throw, the callback runs in finally; a started
            // lookup answers it itself.
            bool pending = false;
            try
            {
                if (SocialNetworkManager.CurrentSocial.IsLoggedIn)
                {
                    SocialNetworkManager.CurrentSocial.GetMe(delegate (Result<SocialPlayer> meResult) {
                        if (!meResult.HasError)
                        {
                            // Whatever the save returns, the callback reports true.
                            this.parseServer.SaveWeeklyResult(meResult.value.Id, result, obj => callback.CallCallback<bool>(true));
                        }
                        else
                        {
                            callback.CallCallback<bool>(false);
                        }
                    }, false);
                    // Set only after GetMe returns, so if GetMe throws, the finally block still
                    // answers false.
                    pending = true;
                }
            }
            finally
            {
                if (!pending)
                    callback.CallCallback<bool>(false);
            }
        }

        public void GetWeeklyPrize(Action<Result<Dictionary<string, object>>> callback)
        {
            if (!SocialNetworkManager.CurrentSocial.IsLoggedIn)
            {
                // Not logged in, or no cached player, both give the same not connected error.
                callback.CallCallback<Result<Dictionary<string, object>>>(Result<Dictionary<string, object>>.RaiseError("not connected"));
            }
            else
            {
                ISocialNetwork socialNetwork = SocialNetworkManager.CurrentSocial;
                // Without a cached player the caller gets the same error.
                if (socialNetwork.GetOfflineMe != null)
                {
                    string userID = socialNetwork.GetOfflineMe.Id;
                    socialNetwork.GetFriendsInGame(delegate (Result<List<SocialPlayer>> result) {
                        if (!result.HandleError<Dictionary<string, object>>(callback))
                        {
                            // The friend ids exclude the player, whose id is passed to
                            // GetWeeklyResult separately.
                            List<string> friendsIds = this.GetFriends(result.value);
                            this.parseServer.GetWeeklyResult(userID, friendsIds, dict => callback.CallCallback<Result<Dictionary<string, object>>>(new Result<Dictionary<string, object>>(dict, null)));
                        }
                    }, false);
                }
                else
                {
                    callback.CallCallback<Result<Dictionary<string, object>>>(Result<Dictionary<string, object>>.RaiseError("not connected"));
                }
            }
        }
    }
}
