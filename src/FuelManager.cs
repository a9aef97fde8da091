using System;
using UnityEngine;

/// <summary>
/// The car's fuel tank, which refills in real time; kept in prefs.
/// </summary>
public class FuelManager
{
    public const float MaxFuel = 100f;
    /// <summary>Seconds to refill one unit: an empty tank is full in an hour.</summary>
    public const float SecondsPerUnit = 36f;
    private const string FuelKey = "Fuel";
    private const string TimeKey = "FuelTime";

    /// <summary>The fuel now: what was set plus what refilled since.</summary>
    public float Fuel
    {
        get
        {
            if (!PlayerPrefs.HasKey(FuelKey))
                return MaxFuel;
            double seconds = (DateTime.UtcNow - new DateTime(long.Parse(PlayerPrefs.GetString(TimeKey)))).TotalSeconds;
            return Math.Min(MaxFuel, PlayerPrefs.GetFloat(FuelKey, MaxFuel) + (float)(seconds / SecondsPerUnit));
        }
        set
        {
            PlayerPrefs.SetFloat(FuelKey, value);
            PlayerPrefs.SetString(TimeKey, DateTime.UtcNow.Ticks.ToString());
        }
    }

    public int SecondsToFull()
    {
        return (int)Math.Ceiling((MaxFuel - Fuel) * SecondsPerUnit);
    }
}
