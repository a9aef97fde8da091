using ObreDor;

/// <summary>
/// Error messages, each shown as the title of an OK window brought up at once.
/// </summary>
public static class WindowError
{
    public static void ShowText()
    {
        Open(Localization.Get("ErrorKey"));
    }

    /// <summary>The player's level is below the one needed; the text has a {0} for it.</summary>
    public static void ShowNoLevel(int level)
    {
        Open(string.Format(Localization.Get("NoLevelKey"), level));
    }

    /// <summary>A mission whose prerequisite is not completed yet.</summary>
    public static void ShowPrerequisites(MissionPrerequsite prerequisite)
    {
        Open(Localization.Get("PrerequisitesKey"));
    }

    private static void Open(string text)
    {
        Windows.Show(WindowType.OkWindow, true).title = text;
    }
}
