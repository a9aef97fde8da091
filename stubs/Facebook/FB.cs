// Stand-in for the Facebook Unity SDK: FB (init, login, logout, Graph API, app requests) answering from what the host gave.
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate(FBResult result);

    public enum HttpMethod { GET }

    public class FBResult
    {
        public string Text;
        public string Error;
    }

    public static class FB
    {
        private static readonly Dictionary<string, Dictionary<string, object>> users = new Dictionary<string, Dictionary<string, object>>();
        private static string hostUserId;
        private static string[] hostFriendIds = new string[0];
        private static string userId;

        public static bool IsLoggedIn => userId != null;

        /// <summary>
        /// The callback runs at once, inside this call, whereas the Facebook SDK calls it only
        /// after its asynchronous initialization has finished.
        /// </summary>
        public static void Init(InitDelegate onInitComplete)
        {
            if (onInitComplete != null) onInitComplete();
        }

        /// Logs into the account the host signed in; without one the login is cancelled.
        public static void Login(string scope, FacebookDelegate callback)
        {
            // No login dialog is shown and scope is ignored: the game gets the account set by
            // SignInForHost, unlike the SDK, which asks the user to grant the listed permissions.
            userId = hostUserId;
            Answer(callback, IsLoggedIn ? "{}" : null, IsLoggedIn ? null : "login cancelled");
        }

        /// Graph calls: "me?fields=..", "me/friends?fields=.." (friends who play) and "?ids=a,b&fields=..".
        public static void API(string query, HttpMethod method, FacebookDelegate callback)
        {
            if (!IsLoggedIn)
            {
                Answer(callback, null, "not logged in");
                return;
            }
            // Only the path is read, so the fields part of the query and method are ignored and
            // every stored key comes back, unlike the Graph API, which returns just the fields
            // asked for.
            string path = query.Split('?')[0];
            object answer = null;
            if (path == "me")
                answer = users[userId];
            else if (path == "me/friends")
                answer = new Dictionary<string, object> { { "data", Array.ConvertAll(hostFriendIds, id => users[id]) } };
            else if (path == "" && query.Contains("ids="))
            {
                Dictionary<string, object> found = new Dictionary<string, object>();
                foreach (string id in query.Split(new[] { "ids=" }, StringSplitOptions.None)[1].Split('&')[0].Split(','))
                    if (users.ContainsKey(id)) found[id] = users[id];
                answer = found;
            }
            Answer(callback, answer == null ? null : Json.Serialize(answer), answer == null ? "unknown path " + path : null);
        }

        public static void AppRequest(string message, string[] to, FacebookDelegate callback)
        {
            Answer(callback, IsLoggedIn ? Json.Serialize(new Dictionary<string, object> { { "request", "1" }, { "to", to } }) : null, IsLoggedIn ? null : "not logged in");
        }

        private static void Answer(FacebookDelegate callback, string text, string error)
        {
            if (callback != null) callback(new FBResult { Text = text, Error = error });
        }

        // Host part: the accounts Facebook knows and the one whose login the game gets.

        public static void AddUserForHost(string id, string firstName, string lastName, string pictureUrl)
        {
            users[id] = new Dictionary<string, object>
            {
                { "id", id }, { "first_name", firstName }, { "last_name", lastName },
                { "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", pictureUrl } } } } }
            };
        }

        public static void SignInForHost(string userId, params string[] friendIdsWhoPlay)
        {
            hostUserId = userId;
            hostFriendIds = friendIdsWhoPlay;
        }

        public static void ResetForHost()
        {
            users.Clear();
            SignInForHost(null);
            userId = null;
        }
    }
}
