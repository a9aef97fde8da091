/// <summary>
/// Full-screen (interstitial) ads through InterstitialAdsManager.
/// </summary>
public static class FullScreenAds
{
    /// <summary>
    /// Shows an interstitial when a provider has one loaded; otherwise does nothing.
    /// </summary>
    public static void Show()
    {
        if (InterstitialAdsManager.Instance != null && InterstitialAdsManager.CanShow())
        {
            InterstitialAdsManager.ShowInterstitial(null);
        }
    }
}
