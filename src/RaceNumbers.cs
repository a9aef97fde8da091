using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The reward rows (money, experience) for each mission colour and number of stars, read from
/// Resources/racenumbers.
/// </summary>
public class RaceNumbers
{
    private readonly List<RaceNumber> numbers = new List<RaceNumber>();

    /// <summary>Each line is: colour stars money exp; lines starting with # are comments.</summary>
    public RaceNumbers()
    {
        foreach (string line in Resources.Load<TextAsset>("racenumbers").text.Split('\n'))
        {
            string[] cells = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (cells.Length < 4 || cells[0].StartsWith("#"))
                continue;
            numbers.Add(new RaceNumber
            {
                color = (RaceColor)Enum.Parse(typeof(RaceColor), cells[0]),
                raceStar = int.Parse(cells[1]),
                money = int.Parse(cells[2]),
                exp = int.Parse(cells[3])
            });
        }
    }

    /// <summary>The row for the race's mission colour and the stars earned; null if none.</summary>
    public RaceNumber Get(Race race)
    {
        RaceColor color = Race.pickRaceMode.raceColor;
        return numbers.Find(n => n.color == color && n.raceStar == RaceMode.Stars);
    }
}
