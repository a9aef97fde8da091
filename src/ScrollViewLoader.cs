/*
 * Fills a centring grid either with new ScrollItemView clones for one item type of the shown car,
 * or with the fixed upgrade slots borrowed from upgradesRoot. Clear runs before each load,
 * destroying clones but handing borrowed slots back, and showUpgrades records which kind is loaded
 * so the next Clear knows which to do. When centring finishes, the centred entry gets an OnClick
 * message unless it is previousChosenObject, so scrolling to an entry selects it.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ScrollViewLoader : MonoBehaviour 
{
	public ScrollItemView prefab;
	public UICenterOnChild gridRoot;
	public GarageCarController garageCarController;
	public GameObject centerObject;
	[SerializeField] private UIScrollView scrollView;
	private readonly List<ScrollItemView> currentItems = new List<ScrollItemView>();
	private UIGrid grid;
	public GameObject previousChosenObject;
	public ScrollItemViewCollection upgradesRoot;
	private bool showUpgrades;

	#region Monobehaviour
	private void Start()
	{
		gridRoot.onFinished += () =>
		{		
			GameObject centeredObject = gridRoot.centeredObject;
			if (previousChosenObject == centeredObject)
				return;
			centeredObject.SendMessage("OnClick");
		};
	}
    #endregion

    private void Clear()
	{
		foreach (ScrollItemView item in currentItems)
		{
			if (showUpgrades)
				item.SetParent(upgradesRoot.transform);
			else
				Destroy(item.gameObject);
		}
		currentItems.Clear();
		previousChosenObject = null;
		// grid is fetched on the first Clear, which every load runs before it uses grid.
		if (grid == null)
			grid = gridRoot.GetComponent<UIGrid>();
	}

	public void Unload()
	{
		foreach (ScrollItemView itemView in currentItems)
		{
			itemView.Unload();
		}
	}

	public void LoadUpgrades()
	{
		gameObject.SetActive(false);
		Clear();
		foreach (ScrollItemUpgrade upgrade in upgradesRoot.scrollItemViews)
		{
			upgrade.SetParentAndReset(grid.transform);
			upgrade.Init();
			currentItems.Add(upgrade.scrollItemView);
		}
		gameObject.SetActive(true);
		Reposition();

		// Requires at least one upgrade slot, since entry 0 is read here.
		gridRoot.CenterOn(currentItems[0].transform, true);

		showUpgrades = true;
	}

	public void LoadItems(BuyableItemType type)
	{
		Clear();

		CarBuyableItem carItem = garageCarController.currentCar.CarBuyableItem;
		GarageManager.Instance.GetItems(carItem, type, delegate(List<BuyableItemView> items)
		{
			Transform target = null;
			foreach (BuyableItemView item in items)
			{
				var scrollItem = MonoBehaviourExt.Instantiate<ScrollItemView>(prefab);
				currentItems.Add(scrollItem);
				scrollItem.SetParent(gridRoot.transform);
				scrollItem.Init(item);
				// The last installed item becomes the centring target; if none is installed the
				// first entry is centred.
				if (carItem.IsInstalled(item.BuyableItem))
					target = scrollItem.transform;
			}

			Reposition();
			if (currentItems.Count > 0)
			{
				gridRoot.CenterOn(target ?? currentItems[0].transform, true);
			}
		});

		// Set at once, while the item list may still arrive later through the callback.
		showUpgrades = false;
	}

	private void Reposition()
	{
		grid.Reposition();
		scrollView.ResetPosition();
		centerObject.SetActive(currentItems.Count > 0);
	}

	private int GetIndexOfObject(GameObject go)
	{
		for (int i = 0; i < currentItems.Count; i++)
		{
			if (currentItems[i].gameObject == go)
				return i;
		}

		return -1;
	}

	public ScrollItemView CenterScrollItemView()
	{
		// Null for an empty list; otherwise the entry whose object is centred.
		return currentItems.Count == 0 
			? null 
			: currentItems.First(item => item.gameObject == gridRoot.centeredObject);
	}

	public void MoveNext(bool forward)
	{
		int i = GetIndexOfObject(gridRoot.centeredObject);
		if (i == -1)
			return;

		// Wraps around: with 5 items, forward from index 4 goes to 0 and back from 0 goes to 4.
		if (forward)
			i = (i + 1) % currentItems.Count;
		else if ((--i) < 0)
			i = currentItems.Count - 1;

		gridRoot.CenterOn(currentItems[i].transform, false);
	}
}
