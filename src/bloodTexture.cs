/*
 * On start, gives this object's UITexture to the gameplay manager singleton, when one exists.
 */
using UnityEngine;

public class bloodTexture : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		if( GamePlayManager.instance != null )
		{
			GamePlayManager.instance.bloodTexture	= this.GetComponent<UITexture>();
		}
	}
	
}
