/*
 * Shows one buyable item in a scroll list: Init sets the icon, the name for cars and the bought
 * mark. A click sends the item to the buy button and header text and previews it on the car
 * GarageCarController shows.
 */
using System;
using UnityEngine;

public class ScrollItemView : MonoBehaviourExt
{
	[NonSerialized, HideInInspector]
	public BuyableItemView item;

	public UITexture texture;
	public UILabel text;
	public GameObject boughtIcon;

	public void Init(BuyableItemView itemView)
	{
		item = itemView;

		// Only types declared before Paint in the enum, and cars, get an icon.
		if (itemView.BuyableItem.itemType < BuyableItemType.Paint || itemView.BuyableItem.itemType == BuyableItemType.Car)
			texture.mainTexture = itemView.icon;

		if (itemView.BuyableItem.itemType == BuyableItemType.Car)
			text.text = itemView.label;
		else
			text.text = string.Empty;

		UpdateOwn();
	}

	public void UpdateOwn()
	{
		if (item == null || boughtIcon == null)
			return;

		bool contains = DataModel.Inventory.IsInInventory(item.BuyableItem);
		boughtIcon.SetActive(contains);
	}

	#region Monobehaviour
	private void OnClick()
	{
		if (item == null)
            return;

		CarBuyableItemView car = GarageCarController.Instance.currentCar;
		// Marks this object as already chosen, so a centring handler that checks
		// previousChosenObject does not click it again.
		BuyButton.Instance.scrollView.previousChosenObject = gameObject;
		BuyButton.Instance.Init(item.BuyableItem);
		BuyButton.Instance.SetCosts(item.BuyableItem);
		GarageTopText.UpdateView(item);
		if (car != null)
			item.Preview(car.carResources, false);
		AssetsLoader.Unload();
	}

	public void Unload()
	{
		item = null;
	}
	#endregion
}
