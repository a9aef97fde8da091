/*
 * Clicking only logs a deprecation warning; Start does nothing.
 */
using UnityEngine;

public class startRaceTest : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
	{
	
	}

    private void OnClick()
    {
        Debug.LogWarning("deprecated network LOAD code!");
    }
}
