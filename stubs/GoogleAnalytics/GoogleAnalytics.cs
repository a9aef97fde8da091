// Stands in for the Google Analytics plug-in the game tracks with.
public class GAClient
{
    public string AppVersion { get; set; }
}

public static class GoogleAnalytics
{
    public static GAClient Client { get; private set; } = new GAClient();
    public static bool IsTracking { get; private set; }

    public static void StartTracking()
    {
        IsTracking = true;
    }

    public static void Reset()
    {
        Client = new GAClient();
        IsTracking = false;
    }
}
