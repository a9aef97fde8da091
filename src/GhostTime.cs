/*
 * Holds one ghost race result as read from a Parse object, and resolves its user to a social
 * player through the current network.
 */
using Parse;
using ObreDor.Social;

public class GhostTime {
    public string userId;
    public float time;
    public int seed;
    public bool finished;
    public int rating;

    public SocialPlayer player {
        get {
            var currentSocial = SocialNetworkManager.CurrentSocial;
            // With no network or no login there is no player, so callers get null.
            if (currentSocial == null || !currentSocial.IsLoggedIn)
                return null;

            return currentSocial.GetOfflineUser(userId);
        }
    }

    public static GhostTime DataFromDictionary(ParseObject obj) {
        var result = new GhostTime { 
            userId = obj.Get<string>("userId"), 
            time = obj.Get<float>("time"),
            seed = obj.Get<int>("seed"),
            finished = obj.Get<bool>("finished"),
            rating = obj.Get<int>("rating")
        };
        return result;
    }
}
