/*
 * Pays off the selected item's delivery delay through its DelayCost and, on success, applies the
 * item with force set.
 */
using UnityEngine;

public class ForceDeliveryButton : MonoBehaviour {
	public BuyButton buyButton;

	void OnClick ( ){
		BuyableItem item = BuyButton.Instance.selectedItem;
		PurchaseResult result = item.DelayCost.BuyWithWindow( true );
		if( result == PurchaseResult.Success ){
			buyButton.FinishApplying ( item, true );
		}
	}
}
