namespace ObreDor.Social
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// What both networks share: the login state with its events and the players already loaded,
    /// kept by prefixed id. Each network loads players and makes its calls through its own SDK.
    /// </summary>
    public abstract class SocialNetwork : ISocialNetwork
    {
        private readonly Dictionary<string, SocialPlayer> users = new Dictionary<string, SocialPlayer>();
        private List<SocialPlayer> friends;

        public event Action<ISocialNetwork> LoggedIn;
        public event Action<ISocialNetwork> LoggedOut;

        public abstract string name { get; }

        public bool IsLoggedIn { get; private set; }

        public SocialPlayer GetOfflineMe { get; private set; }

        public SocialPlayer GetOfflineUser(string id)
        {
            SocialPlayer player;
            this.users.TryGetValue(id, out player);
            return player;
        }

        public abstract void Init();
        public abstract void InviteFriend(SocialPlayer friend, string text, Action<bool> callback);
        public abstract void IsGroupJoined(string groupId, Action<Result<bool>> callback);
        public abstract void JoinGroup(string groupId, Action<Result<bool>> callback);
        public abstract void CallMethod(string method, Action<Result<string>> callback);

        protected abstract void LoadMe(Action<Result<SocialPlayer>> callback);
        protected abstract void LoadFriends(Action<Result<List<SocialPlayer>>> callback);

        /// <summary>Players by the network's own ids (without the prefix).</summary>
        protected abstract void LoadUsers(List<string> rawIds, Action<Result<List<SocialPlayer>>> callback);

        public void GetMe(Action<Result<SocialPlayer>> callback, bool forceUpdate)
        {
            if (this.GetOfflineMe != null && !forceUpdate)
            {
                callback(new Result<SocialPlayer>(this.GetOfflineMe));
                return;
            }
            this.LoadMe(delegate (Result<SocialPlayer> result) {
                if (!result.HasError)
                {
                    this.GetOfflineMe = this.Keep(result.value);
                }
                callback(result);
            });
        }

        public void GetFriendsInGame(Action<Result<List<SocialPlayer>>> callback, bool forceUpdate)
        {
            if (this.friends != null && !forceUpdate)
            {
                callback(new Result<List<SocialPlayer>>(this.friends));
                return;
            }
            this.LoadFriends(delegate (Result<List<SocialPlayer>> result) {
                if (!result.HasError)
                {
                    this.friends = result.value.ConvertAll(this.Keep);
                }
                callback(result);
            });
        }

        public void GetUsers(List<string> ids, Action<Result<Dictionary<string, SocialPlayer>>> callback)
        {
            this.LoadUsers(ids.ConvertAll(this.RawId), delegate (Result<List<SocialPlayer>> result) {
                if (result.HandleError(callback))
                {
                    return;
                }
                Dictionary<string, SocialPlayer> found = new Dictionary<string, SocialPlayer>();
                foreach (SocialPlayer player in result.value)
                {
                    found[this.Keep(player).Id] = player;
                }
                callback(new Result<Dictionary<string, SocialPlayer>>(found));
            });
        }

        /// <summary>
        /// Called when the SDK's sign-in answers: the player is loaded before LoggedIn is raised, so
        /// GetOfflineMe is set whenever IsLoggedIn; a failed sign-in or load is a logout.
        /// </summary>
        protected void OnSignIn(bool success)
        {
            if (!success)
            {
                this.OnSignOut();
                return;
            }
            this.GetMe(delegate (Result<SocialPlayer> result) {
                if (result.HasError)
                {
                    this.OnSignOut();
                }
                else if (!this.IsLoggedIn)
                {
                    this.IsLoggedIn = true;
                    this.LoggedIn.CallCallback(this);
                }
            }, true);
        }

        /// <summary>Forgets the player and friends; LoggedOut is raised only when a login ends.</summary>
        protected void OnSignOut()
        {
            bool wasLoggedIn = this.IsLoggedIn;
            this.IsLoggedIn = false;
            this.GetOfflineMe = null;
            this.friends = null;
            if (wasLoggedIn) this.LoggedOut.CallCallback(this);
        }

        /// <summary>A prefixed id ("fb123") as the network's own id ("123").</summary>
        protected string RawId(string id)
        {
            return id.StartsWith(this.name) ? id.Substring(this.name.Length) : id;
        }

        private SocialPlayer Keep(SocialPlayer player)
        {
            this.users[player.Id] = player;
            return player;
        }
    }
}
