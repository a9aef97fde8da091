/*
 * Forwards each click to MoneyManager.Instance.RestorePurchases, keeping no state itself.
 */
using UnityEngine;

public class ButtonRestorePurchases : MonoBehaviour {

	public void OnClick()
	{
		MoneyManager.Instance.RestorePurchases();
	}
}
