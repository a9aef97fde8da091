using System;

/// <summary>
/// One tier of a tiered upgrade; its type is the part it upgrades.
/// </summary>
[Serializable]
public class UpsBuyableItem : CarPartBuyableItem
{
    /// <summary>The tier, from 1.</summary>
    public int level = 1;

    public UpsBuyableItem()
    {
        itemType = BuyableItemType.Upgrade;
    }

    public override void MarkAsBought()
    {
        GameAnalyticsEvents.Buy(this);
    }

    public override string UpgradeLevel { get { return level.ToString(); } }
}
