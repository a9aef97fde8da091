// Stand-in for the VK plug-in (com.playGenesis.VkUnityPlugin): login, token and API calls answering from what the host gave.
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

namespace com.playGenesis.VkUnityPlugin
{
    public class VKToken
    {
        public string access_token;
        public string user_id;
    }

    public class VKError
    {
        public string error_msg;
    }

    public class VKRequest
    {
        public string url;
        public Action<VKRequest> CallBackFunction;
        public string response;
        public VKError error;
    }

    public class VkApi : MonoBehaviour
    {
        private static readonly Dictionary<string, Dictionary<string, object>> users = new Dictionary<string, Dictionary<string, object>>();
        private static string hostUserId;
        private static string[] hostFriendIds = new string[0];

        /// The communities the signed-in user belongs to; the host may fill it.
        public static readonly HashSet<string> JoinedGroupsForHost = new HashSet<string>();

        public static VKToken currentToken = new VKToken();

        public static bool IsUserLoggedIn { get { return currentToken.access_token != null; } }

        /// Logs into the account the host signed in; without one the login is denied.
        public static void Login(Action<bool> callback)
        {
            // Here the token is built from the host's user id, while the real plugin gets it from
            // VK's sign-in.
            currentToken = hostUserId == null ? new VKToken() : new VKToken { access_token = "token" + hostUserId, user_id = hostUserId };
            if (callback != null) callback(IsUserLoggedIn);
        }

        /// Methods: users.get, friends.getAppUsers, groups.isMember, groups.join, apps.sendRequest and
        /// the stored procedure execute.leaveGroups; answers {"response": ..} or an error.
        public static void Call(VKRequest request)
        {
            // Requests are answered here from the host's data, with the callback run before Call
            // returns; the real plugin sends them to the VK API over the network.
            string[] parts = request.url.Split('?');
            Dictionary<string, string> args = new Dictionary<string, string>();
            if (parts.Length > 1)
                foreach (string pair in parts[1].Split('&'))
                    args[pair.Split('=')[0]] = Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1));
            object answer = null;
            if (!IsUserLoggedIn)
                request.error = new VKError { error_msg = "User authorization failed" };
            else if (parts[0] == "users.get")
                answer = new List<string>(args.ContainsKey("user_ids") ? args["user_ids"].Split(',') : new[] { currentToken.user_id })
                    .FindAll(users.ContainsKey).ConvertAll(id => users[id]);
            else if (parts[0] == "friends.getAppUsers")
                answer = hostFriendIds;
            else if (parts[0] == "groups.isMember")
                answer = JoinedGroupsForHost.Contains(args["group_id"]) ? 1 : 0;
            else if (parts[0] == "groups.join")
            {
                JoinedGroupsForHost.Add(args["group_id"]);
                answer = 1;
            }
            else if (parts[0] == "execute.leaveGroups")
                answer = JoinedGroupsForHost.RemoveWhere(g => Array.IndexOf(args["groups"].Split(','), g) >= 0);
            else if (parts[0] == "apps.sendRequest")
                answer = 1;
            else
                request.error = new VKError { error_msg = "Unknown method passed" };
            if (request.error == null)
                request.response = Json.Serialize(new Dictionary<string, object> { { "response", answer } });
            if (request.CallBackFunction != null)
                request.CallBackFunction(request);
        }

        // Host part: the accounts VK knows and the one whose login the game gets.

        public static void AddUserForHost(string id, string firstName, string lastName, string photoUrl)
        {
            users[id] = new Dictionary<string, object> { { "id", id }, { "first_name", firstName }, { "last_name", lastName }, { "photo_100", photoUrl } };
        }

        public static void SignInForHost(string userId, params string[] friendIdsWhoPlay)
        {
            hostUserId = userId;
            hostFriendIds = friendIdsWhoPlay;
        }

        public static void ResetForHost()
        {
            users.Clear();
            JoinedGroupsForHost.Clear();
            SignInForHost(null);
            currentToken = new VKToken();
        }
    }
}
