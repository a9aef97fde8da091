/*
 * Abstract base for items the player can buy: subclasses supply price, delay cost and time, bonus
 * and per-car usability, while this class turns the item type into slot and upgrade indices and
 * checks the player's level.
 */
using System.Collections.Generic;
using System;

[Serializable]
public abstract class BuyableItem : SerializableClass
{
    public BuyableItemType itemType;
    public string id = string.Empty;
    public int SlotIndex { get { return (int)itemType; } }
    /// <summary>
    /// Offset by five from the enum value, so an item type of 7 gives 2 and types below 5 give
    /// negative indices.
    /// </summary>
    public int UpgradeIndex { get { return (int)itemType - 5; } }
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt minLevel = 1;
    public virtual List<ItemProperty> GetProperties()
    {
        return new List<ItemProperty>();
    }
    public bool MinLevelOk
    {
        get
        {
            // Inclusive comparison: a minLevel of 3 passes once the player reaches level 3.
            return minLevel <= DataModel.PlayerInfo.Level;
        }
    }

    public abstract bool CanBeUsed(string carId);

    public abstract float ItemBonus
    {
        get;
    }
    public abstract Price Price
    {
        get;
    }

    public abstract Price DelayCost
    {
        get;
    }

    public abstract int DelaySeconds
    {
        get;
    }

    public virtual bool IsUpgradeAvailable()
    {
        return false;
    }

    public virtual string UpgradeLevel
    {
        get
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// Overrides that do not call this base lose the analytics buy event.
    /// </summary>
    public virtual void MarkAsBought()
    {
        GameAnalyticsEvents.Buy(this);
    }
}
