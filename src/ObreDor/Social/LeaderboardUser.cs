/*
 * A player's leaderboard record, built either from a social player (optionally with the local
 * PlayerInfo score) or by copying every field of a Parse object into a dictionary and loading it
 * through SerializableClass.Load.
 */
namespace ObreDor.Social
{
    using global::Parse;
    using System.Collections.Generic;

    public class LeaderboardUser : SerializableClass
    {
        public string userId;
        public string displayName;
        public string texture;
        public string uid;
        public bool isCheater;
        public int maxResultTrack1;

        public LeaderboardUser(SocialPlayer player, PlayerInfo info) : this(player)
        {
            // A cheater is stored with maxResultTrack1 = -1 and no uid.
            if (info.IsCheater)
            {
                this.maxResultTrack1 = -1;
            }
            else
            {
                this.maxResultTrack1 = info.maxResultTrack1;
                this.uid = PlayerInfo.UID;
            }
        }

        public LeaderboardUser(SocialPlayer player)
        {
            this.userId = player.Id;
            this.displayName = player.DisplayName;
            this.texture = player.textureUrl;
        }

        public LeaderboardUser(ParseObject obj)
        {
            ICollection<string> objectKeys = obj.Keys;
            Dictionary<string, object> objectsMap = new Dictionary<string, object>();
            // Each key is copied with its value so Load receives a plain dictionary.
            foreach (string key in objectKeys)
            {
                objectsMap.Add(key, obj[key]);
            }
            this.Load(objectsMap);
        }

        public bool IsMe()
        {
            // False whenever the current network is not logged in; otherwise it compares userId
            // with the cached player's Id.
            return SocialNetworkManager.CurrentSocial.IsLoggedIn && (SocialNetworkManager.CurrentSocial.GetOfflineMe.Id == this.userId);
        }
    }
}
