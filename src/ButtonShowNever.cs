/*
 * On click, stores 1 under prefsKey in PlayerPrefs, which persists across sessions.
 */
using UnityEngine;

public class ButtonShowNever : MonoBehaviour 
{
    public string prefsKey = "loginToGP";

    void OnClick()
    {
        PlayerPrefs.SetInt(prefsKey, 1);
    }
}
