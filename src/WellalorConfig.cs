using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The game's settings, read once from Resources/config (a JSON object): the VK communities, the
/// admins' VK ids and numbers such as rewards. A missing key gives the caller's default.
/// </summary>
public static class WellalorConfig
{
    private const string CONFIG_PATH = "config";
    private const string OFFICIAL_GROUP = "official_group";
    private const string UNOFFICIAL_GROUP = "unofficial_group";

    private static Dictionary<string, object> values;

    private static Dictionary<string, object> Values
    {
        get
        {
            return values ?? (values = (Dictionary<string, object>) Json.Deserialize(Resources.Load<TextAsset>(CONFIG_PATH).text));
        }
    }

    public static T Get<T>(string key, T defaultValue)
    {
        object value;
        return Values.TryGetValue(key, out value) ? (T) Convert.ChangeType(value, typeof(T)) : defaultValue;
    }

    public static List<string> GetStringList(string key)
    {
        return Get(key, new List<object>()).ConvertAll(Convert.ToString);
    }

    /// <summary>The game's VK community, which the ghost races require.</summary>
    public static string GetOfficialGroup()
    {
        return Get<string>(OFFICIAL_GROUP, null);
    }

    /// <summary>The older community whose members are moved to the official one.</summary>
    public static string GetUnOfficialGroup()
    {
        return Get<string>(UNOFFICIAL_GROUP, null);
    }
}
