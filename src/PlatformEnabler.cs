/*
 * At start, sets the object active on the chosen platform when on is true and inactive elsewhere;
 * false reverses both.
 */
using UnityEngine;

public class PlatformEnabler : MonoBehaviour
{
    public RuntimePlatform platform;
    public bool on = false;

	void Start ()
    {
        if (Application.platform == platform)
        {
            gameObject.SetActive(on);
        }
        else
        {
            gameObject.SetActive(!on);
        }	
	}
}
