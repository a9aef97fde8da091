namespace ObreDor.Social
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One social network the player signs in with: its login state, the players already loaded and
    /// the calls the game makes. `name` is the lowercase network name ("fb", "vk").
    /// </summary>
    public interface ISocialNetwork
    {
        event Action<ISocialNetwork> LoggedIn;
        event Action<ISocialNetwork> LoggedOut;

        string name { get; }
        bool IsLoggedIn { get; }

        /// <summary>The signed-in player as last loaded; null before a login.</summary>
        SocialPlayer GetOfflineMe { get; }

        /// <summary>A player already loaded, by prefixed id; null when none was.</summary>
        SocialPlayer GetOfflineUser(string id);

        /// <summary>Starts the network's SDK and signs in; LoggedIn follows once the player is loaded.</summary>
        void Init();

        /// <summary>forceUpdate asks the network even when a loaded copy exists.</summary>
        void GetMe(Action<Result<SocialPlayer>> callback, bool forceUpdate);

        void GetFriendsInGame(Action<Result<List<SocialPlayer>>> callback, bool forceUpdate);

        /// <summary>Players by prefixed id, keyed by that id.</summary>
        void GetUsers(List<string> ids, Action<Result<Dictionary<string, SocialPlayer>>> callback);

        void InviteFriend(SocialPlayer friend, string text, Action<bool> callback);

        void IsGroupJoined(string groupId, Action<Result<bool>> callback);

        void JoinGroup(string groupId, Action<Result<bool>> callback);

        /// <summary>A raw API call, answered with the response text.</summary>
        void CallMethod(string method, Action<Result<string>> callback);
    }
}
