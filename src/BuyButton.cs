/*
 * Drives the garage purchase panel. Init shows the selected item's title and property rows and
 * sends the relevant car's stats to StatsManager. Buy takes the item from the centred scroll view,
 * sends certain special cars to their own acquisition windows, and otherwise calls
 * Inventory.Purchase and branches on the result. Owned or newly bought items go through
 * FinishApplying, which puts the item in the current car's slot, plays a sound for its type, saves
 * the car, refreshes the preview and re-renders the costs. The install and delivery buttons reach
 * selectedItem through the static Instance.
 */
using UnityEngine;
using ObreDor;
using ObreDor.Constants;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Caption label and value label for one property row; they are filled and shown or hidden
/// together.
/// </summary>
[System.Serializable]
public class ItemPropertyView {
	
	public UILabel name;
	public UILabel val;
	
	public void Init(string key, string value) {
		name.text = key;
		val.text = value;
	}
	
	public void SetActive( bool active ) {
		name.gameObject.SetActive( active );
		val.gameObject.SetActive( active );
	}
}

public class BuyButton : MonoBehaviour {
	
	public ScrollViewLoader scrollView;
	public BuyCostView buyCostView;
	public UILabel labelTitle;
	
	public AudioClip carBuyClip;
	public AudioClip carInstallClip;
	public AudioClip vinylBuyClip;
	public AudioClip paintBuyClip;
	public AudioClip diskBuyClip;
	public AudioClip upgradeBuyClip;
	
	private AudioClip currentClip;
	
	[SerializeField] public List<ItemPropertyView> parameterLabels;
	
	public Showable root;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before this panel wakes up or after it
	/// is destroyed.
	/// </summary>
	public static BuyButton Instance { get; private set; }
	
	private void Awake() {
		BuyButton.Instance = this;
	}
	void OnDestroy()
	{
		BuyButton.Instance = null;
	}
	
	/// <summary>
	/// The item last passed to Init; the install and delivery buttons act on it.
	/// </summary>
	public BuyableItem selectedItem;
	
	public void Init( BuyableItem item ) {
		this.selectedItem = item;
		UpdateTitle( item );
		SetTextParameters( item.GetProperties() );
		
		root.SetState( true );
		
		var inventory = DataModel.Inventory;
		var car = inventory.CurrentCar;
		if( item.itemType == BuyableItemType.Car ){
            // For a car item, stats come from the owned copy, falling back to the shop item
            // itself; for every other type they come from the current car.
            car = inventory.GetCar(item.id) ?? item as CarBuyableItem;
        }
		StatsManager.instance.SetParams(car.MaxSpeed, car.Acceleration, car.Transmission, 
				car.grip, car.Brakes, car.Health, car.rank, car.Nitro);
	}
	
	private void UpdateTitle(BuyableItem item){
		// Localized type name followed by the upgrade level, for example the engine caption and
		// then "2".
		labelTitle.text = Localization.Get( Translations.KeyForItemType( item.itemType ) ) + " " + item.UpgradeLevel;
	}
	
	public void SetCosts (BuyableItem item){
		UpdateTitle( item );
		// The centred scroll entry refreshes its ownership display before the cost view is rebuilt
		// for the same item.
		scrollView.CenterScrollItemView().UpdateOwn();
		buyCostView.Init( item );
	}
	
	void SetTextParameters( List<ItemProperty> props ) {
		if( props == null ) {
			props = new List<ItemProperty>();
		}
		// With 3 properties and 5 labels, rows 0–2 are filled and rows 3–4 are hidden; any
		// properties beyond the label count are never shown.
		for( int i = 0; i < parameterLabels.Count; i++ ) {
			if( props.Count <= i ) {
				parameterLabels[i].SetActive( false );
			} else {
				parameterLabels[i].Init ( Localization.Get( props[i].caption ), props[i].value );
				parameterLabels[i].SetActive( true );
			}
		}
	}
	
	public void BuyForGold () { Buy( false ); }
	public void BuyForPremium () { Buy( true ); }
	
	private void Buy ( bool premium ) {
		var inventory = DataModel.Inventory;
		var scrollItemView = scrollView.CenterScrollItemView();
		// With nothing centred there is no item to buy, so an error is shown instead.
		if ( scrollItemView == null || scrollItemView.item == null) {
            WindowError.ShowText();
			return;
		}
		BuyableItem buyableItem = scrollItemView.item.BuyableItem;
        // These special cars cannot be bought while unowned; their own windows open and Purchase
        // is never reached.
        if (buyableItem.id == "CarDodge" && !inventory.IsCarInInventory("CarDodge"))
        {
            Windows.Show(WindowType.GetDodgeWindow, true);
            return;
        }
        buyableItem = scrollItemView.item.BuyableItem;
        if (buyableItem.id == "CarVaz" && !inventory.IsCarInInventory("CarVaz"))
        {
            Windows.Show(WindowType.VazHowtoGetWindow, true);
            return;
        }
        if (buyableItem.id == "CarBMWi8" && !inventory.IsCarInInventory("CarBMWi8")) {
            Windows.Show(WindowType.GetBMWi8Window, true);
            return;
        }

        if (buyableItem.id == "CarPolice" && !inventory.IsCarInInventory("CarPolice")) {
            Windows.Show(WindowType.RewardsCalendar, true);
            return;
        }

		var pur = inventory.Purchase ( buyableItem, premium );
		// Results not listed here need no extra handling and reach only SetCosts below.
		switch( pur ) {
		case PurchaseResult.LowLevel:
			WindowError.ShowNoLevel((int)(buyableItem.minLevel));
			break;
		case PurchaseResult.NotEnoughCash: 
		case PurchaseResult.NotEnoughGold:
		case PurchaseResult.NotEnoughPremium:
			Windows.Show( WindowType.NotEnoughMoney, true );
			break;
		case PurchaseResult.Success:
		case PurchaseResult.AlreadyInInventory:
			FinishApplying( buyableItem );
			break;
		}
		// Runs for every purchase outcome, so prices and buttons reflect the new balance or
		// ownership.
		SetCosts( buyableItem );
	}
	
	public void FinishApplying( BuyableItem item, bool force = false, bool carInstall = false ){
		SaveProperties( item, force, carInstall );
		// Uses the enum's numeric order: types numbered at or above Color also refresh the
		// preview, and only when the centred entry is this same item.
		if( (int) item.itemType >= (int) BuyableItemType.Color ){
			var itemView = scrollView.CenterScrollItemView().item;
			if( itemView.BuyableItem == item ){
				itemView.Preview( GarageCarController.Instance.CarResources, false );
			}
		}
		SetCosts (item);
	}
 	
	private void SaveProperties ( BuyableItem buyableItem, bool force = false, bool carInstall = false ) {
		// A car is not placed in a slot; every other item goes into the current car, with force
		// passed through.
		if( buyableItem.itemType != BuyableItemType.Car ){
			DataModel.Inventory.CurrentCar.ApplyToSlot( buyableItem, force );
		}
		switch( buyableItem.itemType ) {
		case BuyableItemType.Car:
			// Installing an already owned car gets its own sound, and only a real purchase sets
			// the rate-me flag.
			if( carInstall ) {
				currentClip = carInstallClip;
			} else {
				currentClip = carBuyClip;
				RateMeController.BoughtItem = true;
			}
			break;
		case BuyableItemType.Color:
			currentClip = paintBuyClip;
			break;
		case BuyableItemType.Vynil:
			currentClip = vinylBuyClip;
			break;
		case BuyableItemType.Disk:
			currentClip = diskBuyClip;
			break;
		case BuyableItemType.Engine:
		case BuyableItemType.Transmission:
		case BuyableItemType.Turbo:
		case BuyableItemType.Brakes:
		case BuyableItemType.Health:
			currentClip = upgradeBuyClip;
			// Item types not listed keep whichever clip was set last.
			break;
		}
		
        // Volume comes from PlayerPrefs with a default of 1; a stored 0 skips playback.
        var soundVolume = PlayerPrefs.GetFloat("sound_volume", 1f);
        if (soundVolume > 0) {
            NGUITools.PlaySound(currentClip, soundVolume, 1f);
        }
		DataModel.Inventory.SaveCarProperties();
	}
}
