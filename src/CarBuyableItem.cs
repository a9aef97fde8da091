using System;
using System.Collections.Generic;

/// <summary>
/// A car: its stats and tier, and the slots holding the items applied to it. The player's own
/// cars are copies kept in the Inventory.
/// </summary>
[Serializable]
public class CarBuyableItem : BuyableItem
{
    public int gold;
    public int premiumGold;
    /// <summary>The prestige multiplier of the car's earnings.</summary>
    public float bonus = 1f;

    public float MaxSpeed;
    public float Acceleration;
    public float Transmission;
    public float grip;
    public float Brakes;
    public float Health;
    public float Nitro;
    /// <summary>Tier, from 1.</summary>
    public int rank = 1;
    /// <summary>Name of the CarResources prefab in the car's folder.</summary>
    public string prefabName;
    /// <summary>Ids of the items this car takes; when empty each item's CanBeUsed decides.</summary>
    public List<string> buyableItemIds = new List<string>();
    /// <summary>The items applied to this car, delivering or delivered.</summary>
    public List<BoughtItem> boughtItems = new List<BoughtItem>();

    public CarBuyableItem()
    {
        itemType = BuyableItemType.Car;
    }

    public override bool CanBeUsed(string carId)
    {
        return true;
    }

    public override float ItemBonus { get { return bonus; } }
    public float CarBonus { get { return bonus; } }
    public override Price Price { get { return new Price(gold, premiumGold); } }
    /// <summary>A car is not delivered.</summary>
    public override Price DelayCost { get { return new Price(0, 0); } }
    public override int DelaySeconds { get { return 0; } }

    public override void MarkAsBought()
    {
        GameAnalyticsEvents.Buy(this);
    }

    public BoughtItem GetBoughtItem(string itemId)
    {
        return boughtItems.Find(bought => bought.id == itemId);
    }

    /// <summary>
    /// Applies an item to its slot. The first time, its delivery starts with the item's delay, or
    /// ends at once when forced; a delivered item is installed, replacing the one in the slot.
    /// </summary>
    public void ApplyToSlot(BuyableItem item, bool force)
    {
        BoughtItem bought = GetBoughtItem(item.id);
        if (bought == null)
        {
            bought = new BoughtItem { id = item.id, slot = item.SlotIndex };
            bought.SetDelay(item.DelaySeconds);
            boughtItems.Add(bought);
        }
        if (force)
            bought.SetDelay(0);
        if (bought.DelaySeconds > 0)
            return;
        foreach (BoughtItem other in boughtItems)
        {
            if (other.slot == bought.slot)
                other.installed = false;
        }
        bought.installed = true;
    }

    /// <summary>
    /// For a car, whether it is this car; for an item, whether it is installed in its slot.
    /// </summary>
    public bool IsInstalled(BuyableItem item)
    {
        if (item.itemType == BuyableItemType.Car)
            return item.id == id;
        return GetIdInSlot(item.itemType) == item.id;
    }

    /// <summary>
    /// Applied but not installed: still delivering, or delivered and waiting to be installed.
    /// </summary>
    public bool IsPreparing(BuyableItem item)
    {
        BoughtItem bought = GetBoughtItem(item.id);
        return bought != null && !bought.installed;
    }

    /// <summary>
    /// Seconds of delivery left for the item; 0 when it is not delivering.
    /// </summary>
    public int DelaySecondsForItem(BuyableItem item)
    {
        BoughtItem bought = GetBoughtItem(item.id);
        return bought == null ? 0 : bought.DelaySeconds;
    }

    /// <summary>
    /// Id of the item installed in the type's slot, or null.
    /// </summary>
    public string GetIdInSlot(BuyableItemType type)
    {
        BoughtItem bought = boughtItems.Find(b => b.installed && b.slot == (int)type);
        return bought == null ? null : bought.id;
    }

    /// <summary>
    /// Shows the installed paint, vinyl and rims on the car's resources at once.
    /// </summary>
    public void Preview(CarResources resources)
    {
        foreach (BuyableItemType type in new[] { BuyableItemType.Color, BuyableItemType.Vynil, BuyableItemType.Disk })
        {
            string installed = GetIdInSlot(type);
            if (installed == null)
                continue;
            GarageManager.Instance.GetItem(installed, delegate(BuyableItemView view)
            {
                if (view != null)
                    view.Preview(resources, true);
            });
        }
    }
}
