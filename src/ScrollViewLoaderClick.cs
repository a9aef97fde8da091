/*
 * On click, loads items of the set type into the scroll list, then calls Show on showBuyable.
 */
using UnityEngine;

public class ScrollViewLoaderClick : MonoBehaviour 
{
	public ScrollViewLoader scrollViewLoader;
	public BuyableItemType itemType;
	public TestShow showBuyable;

	#region Monobehaviour
	private void OnClick()
	{
		scrollViewLoader.LoadItems(itemType);
		showBuyable.Show();
	}
	#endregion
}
