using System;
using UnityEngine;

/// <summary>
/// One race: its state, the statistics gathered while driving and the money each of them earns.
/// </summary>
public class Race
{
    public const float MoneyPerKilometer = 10f;
    public const float MoneyPerSecondOnSpeed = 1f;
    public const float MoneyPerSecondOnLane = 1f;
    public const int MoneyPerNearMissCombo = 5;
    public const int PursuitGoldPerLevel = 50;
    public const int MaxVideoRevives = 1;
    public const int ReviveGoldPrice = 100;

    /// <summary>The mission being played; null in the tutorial.</summary>
    public static PickRaceMode pickRaceMode;
    /// <summary>Bonuses bought for the next races.</summary>
    public static RaceCombos raceCombos = new RaceCombos();

    public event Action<Race> RaceStatusChanged;

    public CarBuyableItem car;
    public int nearMissCombos;
    public int points;
    public int videoRevives;

    private RaceState status = RaceState.Starting;

    /// <summary>Setting the state raises RaceStatusChanged.</summary>
    public RaceState Status
    {
        get { return status; }
        set
        {
            status = value;
            RaceStatusChanged.CallCallback(this);
        }
    }

    /// <summary>Kilometres driven.</summary>
    public float Distance { get; set; }
    /// <summary>Seconds driven at high speed.</summary>
    public float TimeOnSpeed { get; set; }
    /// <summary>Seconds driven in the oncoming lane.</summary>
    public float TimeOnLane { get; set; }

    public int DistanceMoney { get { return Mathf.RoundToInt(Distance * MoneyPerKilometer); } }
    public int TimeOnSpeedMoney { get { return Mathf.RoundToInt(TimeOnSpeed * MoneyPerSecondOnSpeed); } }
    public int TimeOnLaneMoney { get { return Mathf.RoundToInt(TimeOnLane * MoneyPerSecondOnLane); } }
    public int NearMissMoney { get { return nearMissCombos * MoneyPerNearMissCombo; } }
    public int PointsWithBonus { get { return Mathf.RoundToInt(points * raceCombos.pointsBonus); } }

    /// <summary>Gold for the police pursuit, only in missions with cops.</summary>
    public int PursuitGold
    {
        get { return pickRaceMode != null && pickRaceMode.copsEnabled ? pickRaceMode.pursuitLevel * PursuitGoldPerLevel : 0; }
    }

    /// <summary>The race's money with the car's prestige bonus and the gold bonus.</summary>
    public int TotalGold
    {
        get
        {
            int money = DistanceMoney + TimeOnSpeedMoney + TimeOnLaneMoney + NearMissMoney + PursuitGold;
            return Mathf.RoundToInt(money * car.CarBonus * raceCombos.goldBonus);
        }
    }

    /// <summary>Video revives are limited per race; a gold revive needs its price in gold.</summary>
    public ReviveStatus CanRevive(ReviveReason reason)
    {
        if (reason == ReviveReason.Video)
            return videoRevives < MaxVideoRevives ? ReviveStatus.Revived : ReviveStatus.AllUsed;
        return DataModel.PlayerInfo.Gold >= ReviveGoldPrice ? ReviveStatus.Revived : ReviveStatus.NoGold;
    }
}

/// <summary>Starting is also the running state, set again after a pause or a revive.</summary>
public enum RaceState
{
    Starting,
    Paused,
    Killed,
    Aborted,
    Finished
}

/// <summary>Multipliers for the race's gold and points; 1 means no bonus.</summary>
public class RaceCombos
{
    public float goldBonus = 1f;
    public float pointsBonus = 1f;
}

public static class RaceMode
{
    /// <summary>Stars earned in the last race (0 to 3), set by the race.</summary>
    public static int Stars { get; set; }
}

public enum ReviveReason
{
    Video,
    Gold
}

public enum ReviveStatus
{
    Revived,
    AllUsed,
    NoGold
}

/// <summary>Boosters bought before a race (see RaceCombos); no caller names one.</summary>
public enum BoosterType
{
}
