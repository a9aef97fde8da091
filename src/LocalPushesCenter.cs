using System.Collections.Generic;

/// <summary>
/// The device's local notifications that the game scheduled.
/// </summary>
public static class LocalPushesCenter
{
    /// <summary>
    /// Each scheduled notification: its text and its delay in seconds.
    /// </summary>
    public static readonly List<KeyValuePair<string, int>> Scheduled = new List<KeyValuePair<string, int>>();

    public static void ScheduleNotification(string text, int seconds)
    {
        Scheduled.Add(new KeyValuePair<string, int>(text, seconds));
    }

    public static void ClearAllNotifications()
    {
        Scheduled.Clear();
    }
}
