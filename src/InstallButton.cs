/*
 * On click, installs the selected item through FinishApplying with carInstall set.
 */
using UnityEngine;

public class InstallButton : MonoBehaviour {
	public BuyButton buyButton;
	
	void OnClick ( ){
		BuyableItem item = BuyButton.Instance.selectedItem;
		buyButton.FinishApplying ( item, false, true );
	}
}
