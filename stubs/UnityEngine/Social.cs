// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): signed out until the host signs in; keeps what is shown and reported.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            /// Signs in when the host has signed an account in; answers whether it did.
            public void Authenticate(Action<bool> callback)
            {
                authenticated = HostSignedIn;
                if (callback != null) callback(authenticated);
            }
        }

        private static readonly LocalUser user = new LocalUser();

        /// Host part: whether the game service would accept a sign-in, and what the game showed and reported.
        public static bool HostSignedIn;
        public static int AchievementsShownForHost;
        public static readonly List<KeyValuePair<string, long>> ScoresReportedForHost = new List<KeyValuePair<string, long>>();

        public static ILocalUser localUser { get { return user; } }

        public static void ShowAchievementsUI()
        {
            AchievementsShownForHost++;
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated) ScoresReportedForHost.Add(new KeyValuePair<string, long>(board, score));
            if (callback != null) callback(user.authenticated);
        }

        public static void ResetForHost()
        {
            user.authenticated = HostSignedIn = false;
            AchievementsShownForHost = 0;
            ScoresReportedForHost.Clear();
        }
    }
}
