using UnityEngine;

/// <summary>
/// The prompt to rate the game in its store.
/// </summary>
public static class RateMeController
{
    private const string STORE_PAGE_URL = "market://details?id=";

    /// <summary>
    /// Set when the player buys a car: a good moment to ask for a rating.
    /// </summary>
    public static bool BoughtItem;

    /// <summary>
    /// Opens the game's store page.
    /// </summary>
    public static void OpenURL()
    {
        Application.OpenURL(STORE_PAGE_URL + BundleUtilities.BundleIdentifier);
    }
}
