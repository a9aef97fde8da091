/*
 * When this object is destroyed while the car shop scene is active, runs the VIP window check.
 */
using ObreDor;
using ObreDor.Constants;
using UnityEngine;

public class VipWindowOnDestroy : MonoBehaviour
{
	#region Monobehaviour
	private void OnDestroy()
	{
		if (Scenes.IsInCarShop())
			VipWindowController.TryToShow();
	}
	#endregion
}
