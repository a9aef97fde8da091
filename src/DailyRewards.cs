using System;
using System.Collections.Generic;
using ObreDor;
using UnityEngine;

/// <summary>
/// Counts the player's consecutive daily logins, shows the daily reward window on a new day and
/// gives the reward of the day (the list is set by the scene).
/// </summary>
public class DailyRewards : MonoBehaviour
{
    private const string LastDayKey = "LastLoginDay";
    private const string ComboKey = "LoginCombo";

    public List<DailyRewardInfo> dailyRewards = new List<DailyRewardInfo>();
    /// <summary>Every dayInWeek-th login in a row is a police-car day.</summary>
    public int dayInWeek = 7;

    public static DailyRewards Instance { get; private set; }

    /// <summary>Consecutive days with a login, today included.</summary>
    public int LoginComboCount { get; private set; }

    private bool newDay;

    /// <summary>A login the day after the last one extends the combo; a missed day starts again.</summary>
    private void Awake()
    {
        Instance = this;
        int today = (int)(DateTime.Today.Ticks / TimeSpan.TicksPerDay);
        int lastDay = PlayerPrefs.GetInt(LastDayKey, 0);
        int combo = PlayerPrefs.GetInt(ComboKey, 0);
        newDay = lastDay != today;
        if (newDay)
            combo = lastDay == today - 1 ? combo + 1 : 1;
        LoginComboCount = combo;
        PlayerPrefs.SetInt(LastDayKey, today);
        PlayerPrefs.SetInt(ComboKey, combo);
    }

    /// <summary>The first start of a new login day shows the daily reward window.</summary>
    private void Start()
    {
        if (newDay)
            Windows.Show(WindowType.DailyRewardWindow, false);
    }

    /// <summary>Today's entry; the list starts over after its last day.</summary>
    public DailyRewardInfo GetReward()
    {
        return dailyRewards[(LoginComboCount - 1) % dailyRewards.Count];
    }
}

[Serializable]
public class DailyRewardInfo
{
    public float goldReward;
    public float premiumReward;
    /// <summary>Id of an item given with the reward, if any.</summary>
    public string itemReward;
}
