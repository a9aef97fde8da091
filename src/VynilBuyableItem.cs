using System;

/// <summary>
/// A vinyl decal for a car body.
/// </summary>
[Serializable]
public class VynilBuyableItem : CarPartBuyableItem
{
    /// <summary>Name of the vinyl texture in the item's folder or bundle.</summary>
    public string textureName;

    public VynilBuyableItem()
    {
        itemType = BuyableItemType.Vynil;
    }

    public override void MarkAsBought()
    {
        GameAnalyticsEvents.Buy(this);
    }
}
