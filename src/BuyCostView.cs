/*
 * Picks which of the action panels (lock, delivery, buy, install) to show for an item. DisableAll
 * first hides them all and stops any running countdown. Init then checks in order: locked by
 * level, being prepared (delivery countdown or ready to install), not owned or upgradable (buy),
 * and otherwise install or installed. TickDelivery polls the remaining delay every half second and
 * calls Init again at zero, so the panel moves to install by itself. SetHeight repositions the
 * premium button after each choice.
 */
using UnityEngine;
using System.Collections;
using ObreDor.Constants;

public class BuyCostView : MonoBehaviour {
	
	public GameObject buyRoot;
	
	public UILabel goldLabel;
	public GameObject goldButton;
	
	public UILabel premiumGoldLabel;
	public GameObject premiumGoldButton;
	
	public GameObject installRoot;
	public UILabel installButton;

	public GameObject deliveryRoot;
	public GameObject skipVideo;
	public GameObject deliveryBuy;
	public UILabel deliveryBuyLabel;
	public UILabel deliveryTimeLabel;

	public GameObject lockRoot;
	public UILabel lockLabel;
	
	public GameObject policeLines;
	
	public void Init( BuyableItem item ) {
		DisableAll();
		var inventory = DataModel.Inventory;
		var currentCar = inventory.CurrentCar;
		var isInInventory = inventory.IsInInventory( item );
		// Only unowned items can be locked; an owned item never shows the lock, whatever its
		// minimum level.
		var isLocked = !isInInventory && !item.MinLevelOk;
		var isUpgradable = item.IsUpgradeAvailable();

        if (item.id == "CarPolice")
        {
            // The police stripes show only while that car is not owned.
            policeLines.SetActive(!isInInventory);
        }
        else {
            policeLines.SetActive(false);
        }
		if ( isLocked ) {
			HandleLock( (int) item.minLevel );
			SetHeight();
			return;
		} 
		var isPreparing = currentCar.IsPreparing( item );
		var delay = currentCar.DelaySecondsForItem( item );
		if( isPreparing ) {
			// A prepared item still waiting shows the countdown; once its delay is zero it goes
			// straight to install.
			if( delay > 0 ) {
				HandleDelivery( item );
			} else {
				HandleInstall( false );
			}
			
			SetHeight();
			return;
		}
		var isInstalled = currentCar.IsInstalled( item );
		if ( isInInventory && isPreparing && !isInstalled ) {
			HandleInstall( isInstalled );
			SetHeight();
			return;
		}
		// Upgradable items show the buy panel even when they are already owned.
		if ( !isInInventory || isUpgradable )
		{
			HandleBuy( item );
			SetHeight();
			return;
		}
		HandleInstall( isInstalled );
		SetHeight();
	}
	
	void HandleLock( int level ) {
		lockLabel.text = level.ToString();
		lockRoot.SetActive( true );
	}
	
	void HandleInstall (bool isInstalled){
		installButton.text =  Localization.Get( isInstalled ? "InstalledKey" : "InstallKey" );
		installRoot.SetActive( true );
	}
	
	void HandleBuy (BuyableItem item) {
        // These cars show a single "get" button in the premium slot instead of a price.
        if (item.id == "CarPolice" || item.id == "CarDodge" || item.id == "CarVaz" || item.id == "CarBMWi8")
        {
            goldButton.SetActive(false);
			premiumGoldLabel.text = Localization.Get("GetButtonKey");
            premiumGoldButton.SetActive(true);
            buyRoot.SetActive(true);
        }
        else
        {

            // A zero price part hides its button, so an item priced only in premium shows just the
            // premium button.
            if (item.Price.IsZero(false)) {
                goldButton.SetActive(false);
            } else {
                goldButton.SetActive(true);
                goldLabel.text = item.Price.GoldString;
            }
            if (item.Price.IsZero(true)) {
                premiumGoldButton.SetActive(false);
            } else {
				premiumGoldLabel.text = item.Price.PremiumString;
                premiumGoldButton.SetActive(true);
            }
            buyRoot.SetActive(true);
        }
	}

	void HandleDelivery( BuyableItem item ) {
		// The premium cost of skipping the delay is inserted into the localized text.
		deliveryBuyLabel.text = string.Format( Localization.Get( "SkipDeliveryGoldKey" ), item.DelayCost.PremiumGold );
		deliveryRoot.SetActive( true );
		StartCoroutine( TickDelivery( item ) );
	}
	
	IEnumerator TickDelivery( BuyableItem item ) {
		// The bought item is fetched once, and its DelaySeconds is read again on each pass, so the
		// countdown follows its live value.
		var boughtItem = DataModel.Inventory.CurrentCar.GetBoughtItem( item.id );
		while( boughtItem.DelaySeconds > 0 ) {
			UpdateDeliverTime( boughtItem.DelaySeconds );
			yield return new WaitForSeconds( 0.5f );
		}
		// When the delay reaches zero, Init runs again and now reaches the install branch.
		Init( item );
	}

	public void UpdateDeliverTime( int delay ) {
		// 3725 seconds gives 3725/3600 = 1, 62 % 60 = 2 and 3725 % 60 = 5, shown as "01:02:05".
		string time =  string.Format( "{0:00}:{1:00}:{2:00}", delay / 3600, ( delay / 60 ) % 60, delay % 60 );
		deliveryTimeLabel.text = time;
	}

	void SetHeight() {
		float prem_x = premiumGoldButton.transform.localPosition.x;
		// Keeps x and sets y to -510 while the premium or delivery-skip button is active,
		// otherwise -410.
		float prem_y = premiumGoldButton.activeInHierarchy || deliveryBuy.activeInHierarchy ? -510 : -410;
		premiumGoldButton.transform.localPosition = new Vector3( prem_x, prem_y );
	}
	
	void DisableAll() {
		buyRoot.SetActive( false );
		installRoot.SetActive( false );
		deliveryRoot.SetActive( false );
		lockRoot.SetActive( false );
		// Stops an earlier item's countdown so it cannot call Init with a stale item.
		StopAllCoroutines();
	}
}
