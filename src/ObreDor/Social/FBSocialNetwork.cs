namespace ObreDor.Social
{
    using Facebook;
    using Facebook.MiniJSON;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Facebook through its SDK: players come from Graph API answers as FBSocialPlayer.
    /// </summary>
    public class FBSocialNetwork : SocialNetwork
    {
        private const string SCOPE = "public_profile,user_friends";
        private const string FIELDS = "fields=id,first_name,last_name,picture";

        public override string name
        {
            get { return "fb"; }
        }

        public override void Init()
        {
            FB.Init(() => FB.Login(SCOPE, result => this.OnSignIn(FB.IsLoggedIn)));
        }

        protected override void LoadMe(Action<Result<SocialPlayer>> callback)
        {
            this.Graph("me?" + FIELDS, callback, dict => (SocialPlayer) FBSocialPlayer.DeserializeJson(dict));
        }

        /// <summary>The Graph API lists only the friends who use the game.</summary>
        protected override void LoadFriends(Action<Result<List<SocialPlayer>>> callback)
        {
            this.Graph("me/friends?" + FIELDS, callback, dict => Players((List<object>) dict["data"]));
        }

        protected override void LoadUsers(List<string> rawIds, Action<Result<List<SocialPlayer>>> callback)
        {
            this.Graph("?ids=" + string.Join(",", rawIds) + "&" + FIELDS, callback, dict => Players(new List<object>(dict.Values)));
        }

        public override void InviteFriend(SocialPlayer friend, string text, Action<bool> callback)
        {
            FB.AppRequest(text, new[] { this.RawId(friend.Id) }, result => callback(string.IsNullOrEmpty(result.Error)));
        }

        /// <summary>Game communities are VK's; on Facebook there is none to be in.</summary>
        public override void IsGroupJoined(string groupId, Action<Result<bool>> callback)
        {
            callback(Result<bool>.RaiseError("no groups on fb"));
        }

        public override void JoinGroup(string groupId, Action<Result<bool>> callback)
        {
            callback(Result<bool>.RaiseError("no groups on fb"));
        }

        public override void CallMethod(string method, Action<Result<string>> callback)
        {
            FB.API(method, HttpMethod.GET, result => callback.CallCallback(new Result<string>(result.Text, result.Error)));
        }

        /// <summary>
        /// A Graph call read into T; an error answer is passed on, and one after the session ended
        /// is a logout.
        /// </summary>
        private void Graph<T>(string query, Action<Result<T>> callback, Func<Dictionary<string, object>, T> read)
        {
            FB.API(query, HttpMethod.GET, result => {
                if (!FB.IsLoggedIn)
                {
                    this.OnSignOut();
                }
                callback(string.IsNullOrEmpty(result.Error) ? new Result<T>(read((Dictionary<string, object>) Json.Deserialize(result.Text))) : Result<T>.RaiseError(result.Error));
            });
        }

        private static List<SocialPlayer> Players(List<object> dicts)
        {
            return dicts.ConvertAll(dict => (SocialPlayer) FBSocialPlayer.DeserializeJson((Dictionary<string, object>) dict));
        }
    }
}
