using UnityEngine;

/// <summary>
/// The player's counters of race and shop actions, kept in prefs.
/// </summary>
public class ActionsManager
{
    private const string KeyPrefix = "Action";

    public int Count(UserActionCategory category)
    {
        return PlayerPrefs.GetInt(KeyPrefix + category, 0);
    }

    public void RegisterEvent(UserActionCategory category, int amount = 1)
    {
        PlayerPrefs.SetInt(KeyPrefix + category, Count(category) + amount);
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

/// <summary>An achievement, reported by its id.</summary>
public class UserAction
{
    public string id;
}
