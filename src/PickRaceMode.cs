using System;

/// <summary>
/// A mission's setup: goal, traffic, cops, difficulty and reward.
/// </summary>
[Serializable]
public class PickRaceMode : SerializableClass
{
    public MissionType missionType;
    public RaceColor raceColor;
    public int difficultyStars;
    public float kilometers;
    public float trafficDensity;
    public float trafficSpeed;
    public float revTrafficDensity;
    public float revTrafficSpeed;
    public bool copsEnabled;
    public int pursuitLevel;
    /// <summary>A star mission pays its reward only at three stars.</summary>
    public bool starMission;
    public int goldForMission;
    public int premiumGoldForMission;
    public MissionPrerequsite prerequisite;
}

public enum MissionType
{
    Distance
}

/// <summary>Difficulty colour of a mission; its reward rows are in RaceNumbers.</summary>
public enum RaceColor
{
    Green,
    Yellow,
    Red
}

/// <summary>What a mission needs before it can be played.</summary>
[Serializable]
public class MissionPrerequsite : SerializableClass
{
    public int level;
    /// <summary>Star missions that must be done first.</summary>
    public int missionsDone;

    public bool IsPrerequisiteCompleted()
    {
        return DataModel.PlayerInfo.Level >= level && MissionManager.Completed >= missionsDone;
    }
}
