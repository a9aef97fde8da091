/*
 * Sets up a store button for one item key. An owned non-consumable shows a localized owned label
 * and stops taking clicks. Any other item shows its store price and, when the price type names a
 * virtual currency, its in-game cost. A click starts a purchase of the key.
 */
using UnityEngine;

public class CoinsBuyButton : MonoBehaviour
{
	public string key;
    public PriceType priceType;
	

	public UILabel costLabel;
    public UILabel gameCostLabel;


	void Start()
	{
		PurchasableItem item = Unibiller.GetPurchasableItemById(key);
		if (item != null && item.PurchaseType == PurchaseType.NonConsumable )
		{
			if (Unibiller.GetPurchaseCount(item) > 0)
			{
				costLabel.text = Localization.Get("OwnedKey");
				// Turning off the collider blocks further clicks, and the early return leaves the
				// price labels untouched.
				collider.enabled = false;
				return;
			}
			
		}
		
		if (item!=null && !string.IsNullOrEmpty (item.localizedPriceString) && costLabel!=null ) costLabel.text = item.localizedPriceString;

        if (priceType != PriceType.other)
        {
            // The enum name is used as the currency id, so PriceType members must match currency
            // ids; other means no in-game price.
            VirtualCurrency c = Unibiller.GetCurrency(priceType.ToString());
            if (c!=null && gameCostLabel!=null)
            {
                gameCostLabel.text = c.mappings[key].ToString();
            }
        }
	}
	
	public void OnClick()
	{
		MoneyManager.Instance.Purchase(key);
	}
}
