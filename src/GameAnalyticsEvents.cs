/*
 * Wraps analytics so game code reports an event in one line. Events go through Report, which sends
 * the same key and attributes to Unity Analytics and to AppMetrica. Many methods instead, or also,
 * register a UserActionCategory with DataModel.ActionsManager. The Buy overloads pair an action
 * category with a purchase event, and race start and finish split on whether the pick is a star
 * mission. Two public static flags are set when a near miss or an oncoming-lane drive is reported.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

public class GameAnalyticsEvents
{
    /// <summary>
    /// Set true by ReportNearMiss; nothing in this class clears it.
    /// </summary>
    public static bool tutorialNearMiss;
    /// <summary>
    /// Set true by ReportOnComingLane once a delta of at least 1 is reported.
    /// </summary>
    public static bool tutorialOpposingLane;

    public static void VideoForX2()
    {
        Report("show video for X2");
    }

    public static void VideoForFreeCash()
    {
        Report("show video for free cash");
    }

    public static void VideoForDrop()
    {
        Report("show video for drop");
    }

    public static void SkipTutorial(int step)
    {
        Report("SkipTutorial", new Dictionary<string, object>() { { "step", step } });
    }

    public static void TutorialStep(int step)
    {
        Report("TutorialStep", new Dictionary<string, object>() { { "step", step } });
    }

    public static void NewLevel(int level)
    {
        Report("Level", new Dictionary<string, object> { { "level", level } });
    }

    /// <summary>
    /// Sends two events: a BoughtBooster count keyed by the booster's enum name, and a plain event
    /// whose key includes that name.
    /// </summary>
    public static void BoughtBooster(BoosterType booster)
    {
        Report("BoughtBooster", new Dictionary<string, object> { { booster.ToString(), 1 } });
        Report("show video for " + booster);
    }

    public static void ShowVip()
    {
        Report("ShowVIP");
    }

    /// <summary>
    /// Shared by most Buy overloads: one Buy event with the item type name and the item id as keys,
    /// each with count 1.
    /// </summary>
    static void SendBuying(BuyableItem item)
    {
        Report("Buy", new Dictionary<string, object> { { item.itemType.ToString(), 1 }, { item.id, 1 } });
    }

    /// <summary>
    /// The overload is chosen by the argument's compile-time type, so an item held in a BuyableItem
    /// variable goes to Buy(BuyableItem) and registers no action category, even when its runtime
    /// type is a subclass.
    /// </summary>
    public static void Buy(UpgradeBuyableItem item)
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.BuyUpgrade);
        SendBuying(item);
    }

    public static void Buy(BuyableItem item)
    {
        SendBuying(item);
    }
    /// <summary>
    /// Unlike the other overloads, this one sends its own BuyUpgrade event that carries the upgrade
    /// level, instead of calling SendBuying.
    /// </summary>
    public static void Buy(UpsBuyableItem item)
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.BuyUpgrade);
        Report("BuyUpgrade", new Dictionary<string, object>() { { item.itemType.ToString(), 1 }, { item.id, 1 }, { "UpgradeLevel", item.UpgradeLevel } });
    }

    public static void Buy(CarBuyableItem item)
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.BuyCar);
        SendBuying(item);
    }
    public static void Buy(ColorBuyableItem item)
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.BuyColor);
        SendBuying(item);
    }
    public static void Buy(DiskBuyableItem item)
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.BuyDisk);
        SendBuying(item);
    }
    public static void Buy(VynilBuyableItem item)
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.BuyVynil);
        SendBuying(item);
    }

    /// <summary>
    /// Only DataModel.ActionsManager is fed here and in the distance, points, collision, crash,
    /// fuel, combo, near-miss and lane reporters below; none of them sends an analytics event.
    /// </summary>
    public static void ReportDistance(int delta)
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.Distance, delta);
    }

    /// <summary>
    /// A null pick means there is no mission context, so nothing is reported; otherwise starMission
    /// chooses the star or random variant.
    /// </summary>
    public static void ReportFinish(Race race, int stars, PickRaceMode pick)
    {
        if (pick == null)
        {
            return;
        }
        if (pick.starMission)
        {
            ReportStarMission(race, stars, pick);
        }
        else
        {
            ReportRandomMission(race, stars, pick);
        }
    }

    public static void ReportStart(Race race, PickRaceMode pick)
    {
        if (pick == null)
        {
            return;
        }
        if (pick.starMission)
        {
            StartStarMission(race, pick);
        }
        else
        {
            StartRandomMission(race, pick);
        }
    }

    static void StartRandomMission(Race race, PickRaceMode pick)
    {
        // Folds the race colour enum and the star count into one number: colour value 2 with 3
        // stars gives 2*5+3 = 13.
        int difficulty = (int)pick.raceColor * 5 + pick.difficultyStars;

        Report("StartRandomMission", new Dictionary<string, object>(){ 
            {"Type",pick.missionType.ToString()}, 
            {"Difficulty",difficulty} 
        });
    }
    static void StartStarMission(Race race, PickRaceMode pick)
    {
        // The FindIndex result is shifted by one, so index 0 is reported as mission 1.
        int missionIndex = MissionManager.Instance.FindIndex(pick) + 1;

        Report("StartStarMission", new Dictionary<string, object>(){  {"mission",missionIndex}});
    }

    static void ReportRandomMission(Race race, int stars, PickRaceMode pick)
    {
        // Any positive star count is a win; 0 or fewer is a loss.
        string task = stars > 0 ? "WinRandomMission" : "LoseRandomMission";

        // Uses the same formula as StartRandomMission, so start and finish events carry matching
        // difficulty values.
        int difficulty = (int)pick.raceColor * 5 + pick.difficultyStars;
        // Points is cast to float before sending; Distance goes in as its own type and is
        // unwrapped later only if it is an obscured value.
        Report(task, new Dictionary<string, object>(){ 
            {"Type",pick.missionType.ToString()}, 
            {"Distance",race.Distance}, 
            {"Points",(float)race.PointsWithBonus }, 
            {"Difficulty",difficulty} 
        });
    }
    static void ReportStarMission(Race race, int stars, PickRaceMode pick)
    {
        string task = stars > 0 ? "WinStarMission" : "LoseStarMission";
        int missionIndex = MissionManager.Instance.FindIndex(pick) + 1;
        Report(task, new Dictionary<string, object>(){  
            {"mission",missionIndex}, 
            {"Distance",race.Distance}, 
            {"Points",(float)race.PointsWithBonus} });
    }

    public static void ReportPoints(int delta)
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.Points, delta);
    }
    public static void ReportCarCollide()
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.CarCollide);
    }
    public static void ReportCollideTotal()
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.FaceCrash);
    }
    public static void ReportCarCrash()
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.Crash);
    }
    public static void ReportCarCrashNoFuel()
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.CrashNoFuel);
    }
    public static void ReportFuelBonus()
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.PickFuel);
    }
    public static void ReportCombo(int comboLevel)
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.Combo, comboLevel);
    }
    public static void ReportNearMiss()
    {
        tutorialNearMiss = true;
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.NearMiss);
    }
    public static void ReportOnComingLane(int delta)
    {
        if (delta >= 1)
        {
            tutorialOpposingLane = true;
        }
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.OncomingLane, delta);
    }
    public static void ReportRevive(ReviveReason reason)
    {
        var actionsManager = DataModel.ActionsManager;
        actionsManager.RegisterEvent(UserActionCategory.ReviveCrash);

        // Without a picked race mode, the revive is attributed to tutorial. The event gets that
        // key and the reason name, each with count 1, and a second plain event names the reason.
        string mission = Race.pickRaceMode != null ? Race.pickRaceMode.missionType.ToString() : "tutorial";

        Report("Revive", new Dictionary<string, object>() { { mission, 1 }, { reason.ToString(), 1 } });
        Report("Revive for: " + reason);
    }

    public static void ReportAchievement(UserAction userAction)
    {
        Report("Achievement", new Dictionary<string, object>() { { userAction.id, 1 } });
    }

    public static void ReportCheater()
    {
        Report("Cheater");
    }

    public static void SendMail()
    {
        Report("mail");
    }

    public static void ReportCalendar(int day)
    {
        Report("CopCar", new Dictionary<string, object>() { { "Day", day } });
    }

    public static void TryToBuyInApp(PurchasableItem item)
    {
        Report("try to buy in-app", new Dictionary<string, object>()
        {
            {"id",item.Id}
        });
    }

    public static void ReportBoughtInApp(PurchasableItem item)
    {
        // Also records a revenue transaction with the item's local price and ISO currency code.
        UnityAnalytics.Transaction(item.Id, item.priceInLocalCurrency, item.isoCurrencySymbol);
        Report("bought in-app", new Dictionary<string, object>()
        {
            {"id",item.Id}
        });
    }

    public static void ReportWindowOpen(ObreDor.WindowType windowType)
    {
        Report("opened window", new Dictionary<string, object>()
        {
            {"window",windowType.ToString()}
        });
    }

    /// <summary>
    /// A null dictionary sends a bare event. Unity Analytics receives the dictionary unchanged,
    /// while AppMetrica gets a converted copy.
    /// </summary>
    public static void Report(string key, Dictionary<string, object> dictionary = null)
    {
        UnityAnalytics.CustomEvent(key, dictionary);
        ReportToYandex(key, dictionary);
    }

    /// <summary>
    /// AppMetrica takes a Hashtable, so attributes are copied pair by pair.
    /// </summary>
    static void ReportToYandex(string key, Dictionary<string, object> dictionary)
    {
        if (dictionary == null)
        {
            AppMetrica.Instance.ReportEvent(key);
            return;
        }
        Hashtable eventAttributes = new Hashtable();
        foreach (KeyValuePair<string, object> pair in dictionary)
        {
            object value = pair.Value;
            // Anti-cheat obscured values are unwrapped to plain int or float, so an ObscuredInt
            // holding 5 is sent as the int 5; other values pass through as they are.
            if (pair.Value is CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)
                value = (int)(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)pair.Value;
            if (pair.Value is CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)
                value = (float)(CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)pair.Value;
            eventAttributes.Add(pair.Key, value);
        }

        AppMetrica.Instance.ReportEvent(key, eventAttributes);
    }
}
