/*
 * Spins its object about a fixed axis every frame, optionally scaled by a random speed.
 */
using UnityEngine;

public class rotate : MonoBehaviour
{
	public Vector3 axis;
	[Range(0,100)] public float Range;
	float rate;
	void Start()
	{
		if(Range>0)
		{
			// Example: Range 50 picks a rate between -5 and 5, so the spin may reverse.
			rate = Random.Range(-Range,Range)/10;
		}
	}
	void LateUpdate ()
	{
		if(Range>0)
		{
			transform.Rotate(axis * rate * Time.deltaTime);
		}
		else
		{
			transform.Rotate(axis * Time.deltaTime);
		}
	}
}
