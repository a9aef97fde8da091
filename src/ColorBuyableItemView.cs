public class ColorBuyableItemView : BuyableItemView
{
    public ColorBuyableItem item;

    public override BuyableItem BuyableItem { get { return item; } }

    /// <summary>
    /// Paints the car, blending unless forced.
    /// </summary>
    public override void Preview(CarResources car, bool force)
    {
        MaterialManager.ChangeColorAnimating(car, item.MaterialForScene(), force);
    }
}
