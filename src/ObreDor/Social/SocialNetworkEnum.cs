namespace ObreDor.Social
{
    /// <summary>
    /// The networks the player can sign in with; the names are saved in prefs and parsed back.
    /// </summary>
    public enum SocialNetworkEnum
    {
        FB,
        VK
    }
}
