using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player levels, read from Resources/levels.
/// </summary>
public class LevelManager
{
    private static LevelManager instance;

    /// <summary>Each line is: exp premiumReward.</summary>
    private readonly List<UserLevel> levels = Rows("levels").Select(c => new UserLevel { exp = float.Parse(c[0]), premiumReward = int.Parse(c[1]) }).ToList();

    public static LevelManager Instance
    {
        get { return instance ?? (instance = new LevelManager()); }
    }

    /// <summary>The cells of each line of Resources/path, without blank lines and # comments.</summary>
    public static IEnumerable<string[]> Rows(string path)
    {
        foreach (string line in Resources.Load<TextAsset>(path).text.Split('\n'))
        {
            string[] cells = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (cells.Length > 0 && !cells[0].StartsWith("#"))
                yield return cells;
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
