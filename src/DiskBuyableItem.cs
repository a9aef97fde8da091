using System;

/// <summary>
/// Rims for a car's four wheels.
/// </summary>
[Serializable]
public class DiskBuyableItem : CarPartBuyableItem
{
    public DiskBuyableItem()
    {
        itemType = BuyableItemType.Disk;
    }

    public override void MarkAsBought()
    {
        GameAnalyticsEvents.Buy(this);
    }
}
