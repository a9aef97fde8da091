/*
 * Opens the configured window type on click, passing forceShow on to the window manager.
 */
using UnityEngine;


public class ShowWindowOnClick : MonoBehaviour
{
    public ObreDor.WindowType windowType;
    public bool forceShow;


	void OnClick()
	{
        ObreDor.Windows.Show(windowType, forceShow);
	}
}
