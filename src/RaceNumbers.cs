using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The reward rows (money, experience) for each mission colour and number of stars, read from
/// Resources/racenumbers.
/// </summary>
public class RaceNumbers
{
    /// <summary>Each line is: colour stars money exp.</summary>
    private readonly List<RaceNumber> numbers = LevelManager.Rows("racenumbers").Select(c => new RaceNumber
    {
        color = (RaceColor)Enum.Parse(typeof(RaceColor), c[0]),
        raceStar = int.Parse(c[1]),
        money = int.Parse(c[2]),
        exp = int.Parse(c[3])
    }).ToList();

    /// <summary>The row for the race's mission colour and the stars earned; null if none.</summary>
    public RaceNumber Get(Race race)
    {
        RaceColor color = Race.pickRaceMode.raceColor;
        return numbers.Find(n => n.color == color && n.raceStar == RaceMode.Stars);
    }
}
