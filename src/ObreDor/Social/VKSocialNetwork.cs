/*
 * Every request goes through Call, which takes the "response" value of the JSON answer and hands
 * it to a reader that builds the result type, while an error answer becomes an error result.
 * Friends load in two steps: ids from friends.getAppUsers, then their profiles through LoadUsers.
 */
namespace ObreDor.Social
{
    using com.playGenesis.VkUnityPlugin;
    using MiniJSON;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// VK through its plug-in: API calls answer {"response": ..}; players are VKSocialPlayer.
    /// </summary>
    public class VKSocialNetwork : SocialNetwork
    {
        /// <summary>
        /// Each users.get entry must carry photo_100, because VKSocialPlayer.DeserializeJson reads
        /// that key.
        /// </summary>
        private const string FIELDS = "fields=photo_100";

        public override string name
        {
            get { return "vk"; }
        }

        public override void Init()
        {
            VkApi.Login(this.OnSignIn);
        }

        protected override void LoadMe(Action<Result<SocialPlayer>> callback)
        {
            // The answer is a list even when it holds only the player, so its first entry is
            // taken.
            this.Call("users.get?" + FIELDS, callback, response => Players(response)[0]);
        }

        /// <summary>The ids of the friends who use the game, then their profiles.</summary>
        protected override void LoadFriends(Action<Result<List<SocialPlayer>>> callback)
        {
            // Each id in the answer is turned into a string, so LoadUsers can join the ids into
            // one query.
            this.Call("friends.getAppUsers", delegate (Result<List<string>> ids) {
                // On an error, HandleError passes it to callback and the profiles are not asked
                // for.
                if (!ids.HandleError(callback))
                {
                    this.LoadUsers(ids.value, callback);
                }
            }, response => ((List<object>) response).ConvertAll(Convert.ToString));
        }

        /// <summary>users.get without ids answers the player, so no ids answers no one at once.</summary>
        protected override void LoadUsers(List<string> rawIds, Action<Result<List<SocialPlayer>>> callback)
        {
            if (rawIds.Count == 0)
            {
                callback(new Result<List<SocialPlayer>>(new List<SocialPlayer>()));
                return;
            }
            // For example, ids ["1", "2"] give "users.get?user_ids=1,2&fields=photo_100".
            this.Call("users.get?user_ids=" + string.Join(",", rawIds) + "&" + FIELDS, callback, Players);
        }

        public override void InviteFriend(SocialPlayer friend, string text, Action<bool> callback)
        {
            // The text is escaped so that spaces or "&" in it cannot break the query. The answer's
            // content is ignored, and any answer without an error counts as a sent invite.
            this.Call("apps.sendRequest?type=invite&user_id=" + this.RawId(friend.Id) + "&text=" + Uri.EscapeDataString(text),
                (Result<bool> result) => callback(!result.HasError), response => true);
        }

        public override void IsGroupJoined(string groupId, Action<Result<bool>> callback)
        {
            // The response is read as a number: 1 means a member and any other value means false.
            this.Call("groups.isMember?group_id=" + groupId, callback, response => Convert.ToInt32(response) == 1);
        }

        public override void JoinGroup(string groupId, Action<Result<bool>> callback)
        {
            this.Call("groups.join?group_id=" + groupId, callback, response => Convert.ToInt32(response) == 1);
        }

        public override void CallMethod(string method, Action<Result<string>> callback)
        {
            // Only the "response" value is serialized again, so the caller gets that part's JSON
            // text and not the whole answer.
            this.Call(method, callback, response => Json.Serialize(response));
        }

        /// <summary>
        /// An API call whose "response" is read into T; an error answer is passed on, and one after
        /// the token ended is a logout.
        /// </summary>
        private void Call<T>(string url, Action<Result<T>> callback, Func<object, T> read)
        {
            VkApi.Call(new VKRequest {
                url = url,
                CallBackFunction = request => {
                    // The sign-out runs before the callback, so the callback already sees the
                    // network as logged out.
                    if (!VkApi.IsUserLoggedIn)
                    {
                        this.OnSignOut();
                    }
                    if (callback != null)
                    {
                        // error_msg is the only part of an error answer that is passed on.
                        callback(request.error != null ? Result<T>.RaiseError(request.error.error_msg) : new Result<T>(read(((Dictionary<string, object>) Json.Deserialize(request.response))["response"])));
                    }
                }
            });
        }

        private static List<SocialPlayer> Players(object response)
        {
            return ((List<object>) response).ConvertAll(dict => (SocialPlayer) VKSocialPlayer.DeserializeJson((Dictionary<string, object>) dict));
        }
    }
}
