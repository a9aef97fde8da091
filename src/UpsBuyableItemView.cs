/// <summary>
/// The shop view of an UpsBuyableItem, exposing it as its BuyableItem.
/// </summary>
public class UpsBuyableItemView : BuyableItemView
{
    public UpsBuyableItem item;

    public override BuyableItem BuyableItem { get { return item; } }
}
