/// <summary>
/// Copies a buyable item's id, type, price and bonus; the label is filled in afterwards by the
/// caller.
/// </summary>
public class GarageItem
{
	public readonly string id;
	public readonly BuyableItemType itemType;
	public readonly Price price;
	public float bonus;
	public string label;

	public GarageItem(BuyableItem item)
	{
		id = item.id;
		price = item.Price;
		itemType = item.itemType;
		bonus = item.ItemBonus;
	}
}
