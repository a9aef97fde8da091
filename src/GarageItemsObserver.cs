/*
 * Builds a lookup from item id to GarageItem in Start, requesting each id in GarageManager's
 * buyableItems and skipping ids whose view comes back null. The static GetItem reads the single
 * instance set in Awake and returns null for any id without an entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class GarageItemsObserver : MonoBehaviour
{
	private static GarageItemsObserver instance;
	private readonly Dictionary<string, GarageItem> items = new Dictionary<string, GarageItem>();

	private void Awake()
	{
		instance = this;
	}

	protected virtual void OnDestroy()
	{
		instance = null;
	}

	public static GarageItem GetItem(string id)
	{
		if (instance.items.ContainsKey(id))
			return instance.items[id];

		return null;
	}

	private void Start()
	{
		var manager = GarageManager.Instance;
		foreach (var item in manager.buyableItems)
		{
			manager.GetItem(item, delegate(BuyableItemView itemView)
			{
				if (itemView == null)
					return;

				GarageItem garageItem = new GarageItem(itemView.BuyableItem);
				garageItem.label = itemView.label;
				// Add throws on a repeated key, so each id in buyableItems must be unique.
				items.Add(item, garageItem);
			});
		}
	}
}
