/*
 * Base for a player from a social network: subclasses supply Id, and the class adds display names,
 * an avatar cached on disk under that Id, and invite timestamps kept in ObscuredPrefs. Static
 * members wrap Unity's Social API for sign-in, the achievements UI and reporting race points to
 * the race_points leaderboard.
 */
namespace ObreDor.Social
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using System;
    using System.IO;
    using UnityEngine;

    public abstract class SocialPlayer
    {
        private const string INVITE_ID = "invite_friend";
        private const string POINTS_LEADERBOARD = "race_points";
        protected string id;
        public string name;
        public string surname;
        public string textureUrl;

        protected SocialPlayer()
        {
        }

        public override string ToString()
        {
            return $"[SocialPlayer: Id={this.Id}, DisplayName={this.DisplayName}]";
        }

        public abstract string Id { get; }

        /// <summary>
        /// By default only the first name; FullName joins name and surname with a space, so a null
        /// surname gives e.g. "Ann ".
        /// </summary>
        public virtual string DisplayName => this.name;

        /// <summary>The platform game service (Unity's Social API): sign-in, achievements, race points.</summary>
        public static bool IsLogined => UnityEngine.Social.localUser.authenticated;

        public static void Login(Action<bool> callback) => UnityEngine.Social.localUser.Authenticate(callback);

        public static void OpenAchievements() => UnityEngine.Social.ShowAchievementsUI();

        /// <summary>Reports the finished race's points when signed in.</summary>
        public static void UpdateOnFinish()
        {
            if (IsLogined) UnityEngine.Social.ReportScore(DataModel.RaceManager.CurrentRace.PointsWithBonus, POINTS_LEADERBOARD, null);
        }

        public virtual string FullName => (this.name + " " + this.surname);

        public virtual void GetTexture(Action<Texture> callback)
        {
            // With Id "42" the key is SOCIAL_42 and the file SOCIAL_42.png under
            // persistentDataPath; the key stores the URL the file came from, so a changed
            // textureUrl misses the cache and downloads again.
            string prefsName = "SOCIAL_" + this.Id;
            string filename = Path.Combine(Application.persistentDataPath, prefsName + ".png");
            if (PlayerPrefs.HasKey(prefsName) && (PlayerPrefs.GetString(prefsName) == this.textureUrl))
            {
                // A 2x2 placeholder; LoadImage resizes it to the PNG's dimensions.
                Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
                texture.LoadImage(File.ReadAllBytes(filename));
                callback.CallCallback<Texture>(texture);
            }
            else
            {
                Loom.Download(this.textureUrl, delegate (WWW www) {
                    if (string.IsNullOrEmpty(www.error))
                    {
                        Texture2D img = www.texture;
                        File.WriteAllBytes(filename, img.EncodeToPNG());
                        // The file is written before the URL is recorded, so the prefs entry only
                        // names an avatar already on disk.
                        PlayerPrefs.SetString(prefsName, this.textureUrl);
                    }
                    callback.CallCallback<Texture>(www.texture);
                }, null);
            }
        }

        public void Invite(string text, Action<bool> callback)
        {
            SocialNetworkManager.CurrentSocial.InviteFriend(this, text, delegate (bool success) {
                string now = UnbiasedTime.NowTime.ToString();
                // The timestamp is stored whether or not the invite succeeded.
                ObscuredPrefs.SetString("invite_friend" + this.Id, now);
                callback.CallCallback<bool>(success);
            });
        }

        public bool IsInvited
        {
            get
            {
                string key = "invite_friend" + this.Id;
                if (ObscuredPrefs.HasKey(key))
                {
                    DateTime result = DateTime.Parse(ObscuredPrefs.GetString(key));
                    // An invite counts for under one day: stored 23 hours ago gives 0.96 days, so
                    // true; 25 hours ago gives 1.04, so false.
                    return ((UnbiasedTime.NowTime - result).TotalDays < 1.0);
                }
                return false;
            }
        }
    }
}
