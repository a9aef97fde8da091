/*
 * Fills its ScrollItemView with the last item GarageManager returns for the current inventory car
 * and this item type; an empty list leaves the view as it was.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ScrollItemUpgrade : MonoBehaviour {
	public ScrollItemView scrollItemView;
	public BuyableItemType itemType;

	public void Init()
	{
		CarBuyableItem currentCar = DataModel.Inventory.CurrentCar;
		GarageManager.Instance.GetItems(currentCar, itemType, delegate(List<BuyableItemView> list) 
		{
			if (list.Count == 0)
				return;

			scrollItemView.Init(list.Last());
		});
	}
}
