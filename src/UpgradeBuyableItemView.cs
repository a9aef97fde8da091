/// <summary>
/// The shop view of an UpgradeBuyableItem, exposing it as its BuyableItem.
/// </summary>
public class UpgradeBuyableItemView : BuyableItemView
{
    public UpgradeBuyableItem item;

    public override BuyableItem BuyableItem { get { return item; } }
}
