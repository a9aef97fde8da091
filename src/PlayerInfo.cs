using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's profile: money, experience, name and the flags the services keep. Changes made
/// through the properties are saved locally at once.
/// </summary>
[Serializable]
public class PlayerInfo : SerializableClass
{
    private const string UidKey = "uid";

    public int gold;
    public int premiumGold;
    public int exp;
    public string playerName = "Player";
    public string country = RegionInfo.CurrentRegion.TwoLetterISORegionName;
    public string pushToken = string.Empty;
    public bool isCheater;
    public bool isRegistered;
    public bool isProfileSent;
    /// <summary>Set once an in-app purchase was made.</summary>
    public bool paidOnce;
    /// <summary>Set once the gift for the partner app was given.</summary>
    public bool gaveMoney;
    /// <summary>The best leaderboard score.</summary>
    public int maxResultTrack1;

    /// <summary>
    /// This device's player id, made once and kept.
    /// </summary>
    public static string UID
    {
        get
        {
            if (!PlayerPrefs.HasKey(UidKey))
                PlayerPrefs.SetString(UidKey, Guid.NewGuid().ToString("N"));
            return PlayerPrefs.GetString(UidKey);
        }
    }

    public int Gold { get { return gold; } set { gold = value; SaveLocal(); } }
    public int PremiumGold { get { return premiumGold; } set { premiumGold = value; SaveLocal(); } }
    public bool IsCheater { get { return isCheater; } set { isCheater = value; SaveLocal(); } }
    public bool IsRegistered { get { return isRegistered; } set { isRegistered = value; SaveLocal(); } }
    public bool IsProfileSent { get { return isProfileSent; } set { isProfileSent = value; SaveLocal(); } }
    public string PlayerName { get { return playerName; } set { playerName = value; SaveLocal(); } }
    public bool PaidOnce { get { return paidOnce; } }
    public string Country { get { return country; } }
    public string PushToken { get { return pushToken; } }
    public int Exp { get { return exp; } }

    /// <summary>
    /// The level reached with the experience: level n starts at LevelManager's GetLevel(n - 1).exp
    /// and ends at GetLevel(n).exp; the last level has no end.
    /// </summary>
    public int Level
    {
        get
        {
            LevelManager levels = LevelManager.Instance;
            int level = 1;
            UserLevel next = levels.GetLevel(level);
            while (next != null && exp >= next.exp)
            {
                level++;
                next = levels.GetLevel(level);
            }
            return level;
        }
    }

    /// <summary>
    /// Sets the experience without any level-up notice.
    /// </summary>
    public void SetExpSilent(int value)
    {
        exp = value;
        SaveLocal();
    }

    public void SaveLocal()
    {
        DataModel.SaveLocal(DataModel.PlayerInfoKey, this);
    }
}
