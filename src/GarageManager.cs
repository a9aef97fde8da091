/*
 * Keeps the list of buyable item ids and loads their views on demand. On Awake, which also runs in
 * edit mode, it merges ids from the file at Prefs.ASSETS_FILE_PATH with the bundled
 * "assetscontent" resource and writes the merged list back. DownloadAndAddNewItem adds a
 * downloaded item's id to the front of that list. The GetItems overloads select ids by type prefix
 * and load each view asynchronously. They then narrow the results to one car and sort them by
 * price.
 */
using UnityEngine;
using System.Collections;

using System.IO;
using System.Collections.Generic;
using System.Linq;

using ObreDor.Constants;
using ObreDor;

[ExecuteInEditMode]
public class GarageManager : MonoBehaviour
{
	private static GarageManager instance;
	public static GarageManager Instance 
	{ 
		get 
		{ 
			// The first access searches the scene and caches the result. OnDestroy clears the
			// cache only when the destroyed object is the cached one.
			return instance ?? (instance = FindObjectOfType<GarageManager>());
		} 
	}

	public List<string> buyableItems;

	protected virtual void OnDestroy()
	{
		if(Instance == this)
			instance = null;
	}

	private void IntegrateDownloadedItems()
	{
		Dictionary<string, bool> items = new Dictionary<string, bool>();
		string[] lines;

		if(File.Exists(Prefs.ASSETS_FILE_PATH))
		{
			lines = File.ReadAllLines(Prefs.ASSETS_FILE_PATH);
			foreach(var line in lines)
			{
				// Blank and whitespace-only lines are skipped. The untrimmed line is still the
				// key, so "A" and "A " stay distinct entries.
				if(string.IsNullOrEmpty(line.Trim())) continue;
				if(!items.ContainsKey(line)) items.Add(line, true);
			}
		}

		TextAsset assetsAsset = Resources.Load<TextAsset>("assetscontent");
		// Splitting on both '\r' and '\n' leaves an empty entry inside each CRLF pair, which the
		// blank check drops. For example, "CarA\r\nWheelB" splits into "CarA", "", "WheelB".
		lines = assetsAsset.text.Split('\r', '\n');

		foreach(var line in lines)
		{
			if(string.IsNullOrEmpty(line.Trim())) continue;
			if(!items.ContainsKey(line)) items.Add(line, true);
		}

		buyableItems = items.Keys.ToList();
		File.WriteAllLines(Prefs.ASSETS_FILE_PATH, buyableItems.ToArray());
	}

	public void DownloadAndAddNewItem(string url, System.Action onFinished)
	{
		AssetBundleManager.Load(url, (bundle) =>
		{
			if(bundle == null)
			{
				onFinished.CallCallback();
				return;
			}
				
			GameObject go = bundle.Load(AssetsLoader.GetIdFromUrl(url)) as GameObject;

			if(go == null)
			{
				onFinished.CallCallback();
				return;
			}

			BuyableItemView itemView = go.GetComponent<BuyableItemView>();

			PlayerPrefs.SetString(itemView.Id, url);
			// Stores two entries: the item id maps to its bundle url, and the url itself is
			// flagged with 1.
			PlayerPrefs.SetInt(url, 1);

			IntegrateToBuyableItems(itemView.Id);
			onFinished.CallCallback();
		}, 1);
	}

	public bool HasItem(string item)
	{
		return buyableItems.Contains(item);
	}

	private void IntegrateToBuyableItems(string id)
	{
		if(buyableItems.Contains(id)) return;
		buyableItems.Insert(0, id);
		buyableItems.WriteAllLines(Prefs.ASSETS_FILE_PATH);
	}

	void Awake()
	{
		IntegrateDownloadedItems();
	}

	public static bool IsIdOfType(string id, BuyableItemType type)
	{
		return id.StartsWith(type.ToString());
	}

	public static BuyableItemType GetItemType(string id)
	{
		var values = System.Enum.GetValues(typeof(BuyableItemType));

		foreach(var e in values)
		{
			BuyableItemType itemType = (BuyableItemType) e;
			// The first enum value whose name is a prefix of the id wins, in Enum.GetValues order.
			// If no value matches, NotImplementedException is thrown.
			if(IsIdOfType(id, itemType)) return itemType;
		}

		throw new System.NotImplementedException("Unknown item type: " + id);
	}

	public void GetItems(BuyableItemType type, System.Action<List<BuyableItemView>> callback)
	{
		var items = buyableItems.Where((string item) => IsIdOfType(item, type)).ToArray();
		// Counts the outstanding loads. Each load callback decrements it, null views included, and
		// the result is delivered once it reaches zero. With no matching ids, the empty list is
		// returned at once, because no load would ever bring the count to zero.
		int pending = items.Length;

		List<BuyableItemView> result = new List<BuyableItemView>();

		if(pending == 0)
		{
			callback.CallCallback(result);
			return;
		}

		System.Action<BuyableItemView> onItemLoaded = (BuyableItemView view) =>
		{
			if(view != null)
			{
				Price price = view.BuyableItem.Price;

				// Items with a gold or premium price are always listed. Free items appear only
				// when already in the inventory.
				if(price.Gold > 0 || price.PremiumGold > 0)
				{
					result.Add(view);
				}
				else
				{
					if(DataModel.Inventory.IsInInventory(view.BuyableItem)) result.Add(view);
				}
			}

			pending--;
			if(pending == 0) callback.CallCallback(result);
		};

		foreach(var item in items)
		{
			AssetsLoader.Load(item, onItemLoaded);
		}
	}

	public void GetCar(string id, System.Action<CarBuyableItemView> callback)
	{
		AssetsLoader.Load<CarBuyableItemView>(id, callback);
	}

	public void GetCarLOD(string id, System.Action<GameObject> callback)
	{
		AssetsLoader.LoadObj<GameObject>(id, id + "_LOD", callback);
	}

	public void GetItem(string id, System.Action<BuyableItemView> callback)
	{
		AssetsLoader.Load(id, callback);
	}

	public void GetItems(CarBuyableItem car, BuyableItemType type, System.Action<List<BuyableItemView>> callback)
	{
		GetItems(type, (List<BuyableItemView> defaultItems) =>
		{
			if(type == BuyableItemType.Car || type == BuyableItemType.Upgrade)
			{
				SortAndCallCallback(defaultItems, callback);
			}
			else
			{
				HashSet<BuyableItemView> result = new HashSet<BuyableItemView>();

				// A car with no explicit id list falls back to each item's CanBeUsed check.
				// Otherwise only the listed ids are kept, and the HashSet drops duplicates.
				if(car.buyableItemIds.Count == 0)
				{
					foreach(var item in defaultItems)
					{
						if(item.BuyableItem.CanBeUsed(car.id))
						{
							result.Add(item);
						}
					}
				}
				else
				{
					foreach(var item in defaultItems)
					{
						if(car.buyableItemIds.Contains(item.Id))
						{
							result.Add(item);
						}
					}
				}

				SortAndCallCallback(result, callback);
			}
		});
	}

	void SortAndCallCallback(IEnumerable<BuyableItemView> items, System.Action<List<BuyableItemView>> callback)
	{
		// OrderBy is stable, so the second sort orders by PremiumGold and keeps the gold order
		// among ties. For example, A(100,0), B(50,5), C(20,0) ends as C, A, B.
		var byGold = items.OrderBy((BuyableItemView view) => view.BuyableItem.Price.Gold);
		List<BuyableItemView> result = byGold.OrderBy((BuyableItemView view) => view.BuyableItem.Price.PremiumGold).ToList();
		callback.CallCallback(result);
	}
}
