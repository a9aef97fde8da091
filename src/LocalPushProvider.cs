/// <summary>
/// Replaces all scheduled local notifications with a fuel-full reminder, if refueling takes over 30
/// seconds, plus reward reminders at 1, 3 and 7 days.
/// </summary>
public class LocalPushProvider
{
    public static void SchedulePushes()
    {
        LocalPushesCenter.ClearAllNotifications();

        var fuelManager = DataModel.FuelManager;
        var timeToFull = fuelManager.SecondsToFull();
        if (timeToFull > 30)
        {
            LocalPushesCenter.ScheduleNotification(Localization.Get("FuelFullKey") + " " + Localization.Get("FuelPushText"), timeToFull);
        }

        // Delays are in seconds, as with timeToFull: 3600 * 24 is 86,400, one day.
        LocalPushesCenter.ScheduleNotification(Localization.Get("PushRewardKey"), 3600 * 24);
        LocalPushesCenter.ScheduleNotification(Localization.Get("PushReward3Key"), 3600 * 24 * 3);
        LocalPushesCenter.ScheduleNotification(Localization.Get("PushReward7Key"), 3600 * 24 * 7);
    }
}
