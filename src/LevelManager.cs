using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player levels, read from Resources/levels.
/// </summary>
public class LevelManager
{
    private static LevelManager instance;

    private readonly List<UserLevel> levels = new List<UserLevel>();

    public static LevelManager Instance
    {
        get { return instance ?? (instance = new LevelManager()); }
    }

    /// <summary>Each line is: exp premiumReward; lines starting with # are comments.</summary>
    private LevelManager()
    {
        foreach (string line in Resources.Load<TextAsset>("levels").text.Split('\n'))
        {
            string[] cells = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (cells.Length < 2 || cells[0].StartsWith("#"))
                continue;
            levels.Add(new UserLevel { exp = float.Parse(cells[0]), premiumReward = int.Parse(cells[1]) });
        }
    }

    /// <summary>Entry n: the XP at which level n + 1 starts; null past the last level.</summary>
    public UserLevel GetLevel(int n)
    {
        return n < levels.Count ? levels[n] : null;
    }
}

public class UserLevel
{
    public float exp;
    public int premiumReward;
}
