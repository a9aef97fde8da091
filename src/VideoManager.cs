using System;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded videos through Unity Ads.
/// </summary>
public static class VideoManager
{
    public static bool CanShowVideo()
    {
        return Advertisement.isReady();
    }

    /// <summary>
    /// The callback gets how the video ended; only Finished earns the reward.
    /// </summary>
    public static void ShowVideo(Action<ShowResult> callback)
    {
        Advertisement.Show(null, new ShowOptions { resultCallback = callback });
    }
}
