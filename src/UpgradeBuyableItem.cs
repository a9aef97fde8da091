using System;

/// <summary>
/// A part that upgrades a car.
/// </summary>
[Serializable]
public class UpgradeBuyableItem : CarPartBuyableItem
{
    public UpgradeBuyableItem()
    {
        itemType = BuyableItemType.Upgrade;
    }

    public override void MarkAsBought()
    {
        GameAnalyticsEvents.Buy(this);
    }
}
