/*
 * Loops a timer over wetCurve and writes the wetness and reflection parameters to each material,
 * turning the reflection camera off when wetness is above 0.9.
 */
using UnityEngine;

public class WetRoadManaget : MonoBehaviour {

	public ReflectionFx fxCamera;
	public AnimationCurve wetCurve;
	public Material[] mats;
	// Use this for initialization
	void Start () {
	
	}

	private float time = 0;
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;

		// Wraps to 0 at the last key's time, so the curve repeats.
		if( time >= wetCurve.keys[wetCurve.keys.Length-1].time) time = 0;
		
		float wet = wetCurve.Evaluate( time );
		if( wet > 0.9f) {
			fxCamera.isActive = false;	
		}
		else {
			fxCamera.isActive = true;	
		}
		foreach( Material mat in mats ) {
			// With wet at 0.5: WetPower is 0.7, and both sky power and reflection amount are 0.25.
			mat.SetFloat("_WetPower", Mathf.Clamp01(0.2f+wet) );
			mat.SetFloat("_Sky_power", (1.0f-wet)/2.0f );
			mat.SetFloat("_ReflAmount", (1.0f-wet)/2.0f );
		}
	}
}
