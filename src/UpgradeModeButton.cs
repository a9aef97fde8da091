/*
 * Unity behaviour whose click handler does nothing when invoked.
 */
using UnityEngine;

public class UpgradeModeButton : MonoBehaviour {

	void OnClick ()
    {
    }

}
