using System.Collections.Generic;

/// <summary>
/// The app's bundle id and version, and the other apps installed on the device.
/// </summary>
public static class BundleUtilities
{
    public const string BundleIdentifier = "com.example.racing";
    public const string BundleVersion = "1.0";

    /// <summary>
    /// Bundle ids of the apps installed beside this one.
    /// </summary>
    public static readonly List<string> InstalledApps = new List<string>();

    public static bool IsAppInstalled(string bundleId)
    {
        return InstalledApps.Contains(bundleId);
    }
}
