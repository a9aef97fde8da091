using System;
using UnityEngine;

/// <summary>
/// A paint for a car body.
/// </summary>
[Serializable]
public class ColorBuyableItem : CarPartBuyableItem
{
    /// <summary>The paint: _Color, _CandyColor and the other properties MaterialManager reads.</summary>
    public Material material;

    public ColorBuyableItem()
    {
        itemType = BuyableItemType.Color;
    }

    public override void MarkAsBought()
    {
        GameAnalyticsEvents.Buy(this);
    }

    /// <summary>
    /// The paint material put on the car in the scene.
    /// </summary>
    public Material MaterialForScene()
    {
        return material;
    }
}
