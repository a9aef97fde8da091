/*
 * Calls Application.Quit from the OnClick handler; the editor's play mode ignores that call.
 */
using UnityEngine;

public class ApplicationQuit : MonoBehaviour
{
	void OnClick()
    {
        Application.Quit();
    }
}
