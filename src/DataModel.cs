using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Static hub of the player's data. Each part is made on first use; the player's profile and
/// inventory are read from PlayerPrefs, where they are kept as JSON.
/// </summary>
public static class DataModel
{
    public const string PlayerInfoKey = "PlayerInfo";
    public const string InventoryKey = "Inventory";

    /// <summary>
    /// Set while GameServerClient registers the player; a second request meanwhile answers false.
    /// </summary>
    public static bool isRegistering;

    private static PlayerInfo playerInfo;
    private static Inventory inventory;
    private static RaceManager raceManager;
    private static ActionsManager actionsManager;
    private static FuelManager fuelManager;
    private static RaceNumbers raceNumbers;
    /// <summary>The last payload the cloud accepted.</summary>
    private static string lastSynced;

    public static PlayerInfo PlayerInfo
    {
        get
        {
            if (playerInfo == null)
            {
                playerInfo = LoadLocal<PlayerInfo>(PlayerInfoKey);
                // The pool keeps the first object of a type, so the one it held is dropped first.
                InstancePool.Remove(playerInfo);
                InstancePool.Add(playerInfo);
            }
            return playerInfo;
        }
    }

    public static Inventory Inventory
    {
        get { return inventory ?? (inventory = LoadLocal<Inventory>(InventoryKey)); }
    }

    public static RaceManager RaceManager
    {
        get { return raceManager ?? (raceManager = new RaceManager()); }
    }

    public static ActionsManager ActionsManager
    {
        get { return actionsManager ?? (actionsManager = new ActionsManager()); }
    }

    public static FuelManager FuelManager
    {
        get { return fuelManager ?? (fuelManager = new FuelManager()); }
    }

    public static RaceNumbers RaceNumbers
    {
        get { return raceNumbers ?? (raceNumbers = new RaceNumbers()); }
    }

    private static T LoadLocal<T>(string key) where T : SerializableClass, new()
    {
        T part = new T();
        var data = Json.Deserialize(PlayerPrefs.GetString(key, string.Empty)) as Dictionary<string, object>;
        if (data != null)
            part.Load(data);
        return part;
    }

    /// <summary>
    /// Keeps one part of the data in PlayerPrefs under its key.
    /// </summary>
    public static void SaveLocal(string key, SerializableClass part)
    {
        PlayerPrefs.SetString(key, Json.Serialize(part.Save()));
    }

    /// <summary>
    /// Sends the profile and inventory to the cloud save. Unless forced, a payload the cloud has
    /// already accepted is not sent again. The callback says whether the cloud holds the progress.
    /// </summary>
    public static void SyncWithCloud(bool force, Action<bool> callback)
    {
        string payload = Json.Serialize(new Dictionary<string, object>
        {
            { PlayerInfoKey, PlayerInfo.Save() },
            { InventoryKey, Inventory.Save() }
        });
        if (!force && payload == lastSynced)
        {
            callback.CallCallback(true);
            return;
        }
        GameServerClient.Save(payload, (bool saved) =>
        {
            if (saved)
                lastSynced = payload;
            callback.CallCallback(saved);
        });
    }

    /// <summary>
    /// Replaces the local profile and inventory with a downloaded save (the payload SyncWithCloud
    /// sent); text that is not such a save changes nothing.
    /// </summary>
    public static void UpdateDataModel(string json)
    {
        var save = Json.Deserialize(json) as Dictionary<string, object>;
        if (save == null)
            return;
        foreach (string key in new[] { PlayerInfoKey, InventoryKey })
        {
            if (save.ContainsKey(key) && save[key] is Dictionary<string, object>)
                PlayerPrefs.SetString(key, Json.Serialize(save[key]));
        }
        playerInfo = null;
        inventory = null;
        lastSynced = null;
        // Made again at once, so the pool holds the new profile.
        PlayerInfo.SaveLocal();
    }
}
