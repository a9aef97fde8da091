using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The star missions in order (set by the scene) and how many of them are done.
/// </summary>
public class MissionManager : MonoBehaviour
{
    private const string CompletedKey = "MissionsCompleted";

    public List<PickRaceMode> missions = new List<PickRaceMode>();

    public static MissionManager Instance { get; private set; }

    /// <summary>Star missions done, kept in prefs.</summary>
    public static int Completed
    {
        get { return PlayerPrefs.GetInt(CompletedKey, 0); }
        private set { PlayerPrefs.SetInt(CompletedKey, value); }
    }

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The index of the mission with the same settings (a map pick holds its own copy), or -1 if it
    /// is not a star mission.
    /// </summary>
    public int FindIndex(PickRaceMode mode)
    {
        string settings = Json.Serialize(mode.Save());
        return missions.FindIndex(mission => Json.Serialize(mission.Save()) == settings);
    }

    /// <summary>Three stars in the next star mission make it done.</summary>
    public void IncreaseMission(PickRaceMode mode)
    {
        if (FindIndex(mode) == Completed)
            Completed++;
    }
}
