/*
 * Forwards each click to RateMeController.OpenURL; the button keeps no state of its own.
 */
using UnityEngine;

public class ButtonRate : MonoBehaviour
{
	void OnClick()
    {
        RateMeController.OpenURL();
    }
}
