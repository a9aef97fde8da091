using UnityEngine;

public static class UnityExtensions
{
    /// <summary>
    /// The editor plays as this platform, so its settings are the ones used there.
    /// </summary>
    private const RuntimePlatform EDITOR_PLATFORM = RuntimePlatform.Android;

    /// <summary>
    /// The platform the game runs as.
    /// </summary>
    public static RuntimePlatform platform
    {
        get
        {
            return Application.isEditor ? EDITOR_PLATFORM : Application.platform;
        }
    }
}
