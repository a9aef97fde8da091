/*
 * On click, fills the scroll list with the upgrade slots, then calls Show on showBuyable.
 */
using UnityEngine;

public class ScrollViewLoaderUpgradesClick : MonoBehaviour
{
	public ScrollViewLoader scrollViewLoader;
	public TestShow showBuyable;

	#region Monobehaviour
	private void OnClick()
	{
		scrollViewLoader.LoadUpgrades();
		showBuyable.Show();
	}
	#endregion
}
