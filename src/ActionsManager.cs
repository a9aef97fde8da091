using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's counters of race and shop actions (kept in prefs); an achievement is reported
/// when its counter reaches its amount.
/// </summary>
public class ActionsManager
{
    private const string KeyPrefix = "Action";

    /// <summary>The achievements, set by their owner.</summary>
    public List<UserAction> actions = new List<UserAction>();

    public int Count(UserActionCategory category)
    {
        return PlayerPrefs.GetInt(KeyPrefix + category, 0);
    }

    public void RegisterEvent(UserActionCategory category, int amount = 1)
    {
        int before = Count(category);
        PlayerPrefs.SetInt(KeyPrefix + category, before + amount);
        foreach (UserAction action in actions)
        {
            if (action.category == category && before < action.amount && before + amount >= action.amount)
                GameAnalyticsEvents.ReportAchievement(action);
        }
    }
}

public enum UserActionCategory
{
    Distance,
    Points,
    NearMiss,
    Combo,
    OncomingLane,
    CarCollide,
    FaceCrash,
    Crash,
    CrashNoFuel,
    PickFuel,
    ReviveCrash,
    BuyCar,
    BuyColor,
    BuyDisk,
    BuyUpgrade,
    BuyVynil
}

/// <summary>An achievement: reaching amount in its category.</summary>
public class UserAction
{
    public string id;
    public UserActionCategory category;
    public int amount;
}
