using UnityEngine;

public class VynilBuyableItemView : BuyableItemView
{
    public VynilBuyableItem item;

    public override BuyableItem BuyableItem { get { return item; } }

    /// <summary>
    /// Swaps the car's vinyl texture for this item's.
    /// </summary>
    public override void Preview(CarResources car, bool force)
    {
        AssetsLoader.LoadObj<Texture2D>(Id, item.textureName, delegate(Texture2D texture)
        {
            MaterialManager.ChangeVynil(car, texture);
        });
    }
}
