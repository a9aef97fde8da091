/*
 * Shows the brake hint at most once per session and skips the first load. The first Start only
 * sets firstRun; a later one shows the sprite, fades its alpha to 0 over appearTime and then
 * deactivates it. Both flags are static, so they are shared across instances.
 */
using UnityEngine;
using System.Collections;

public class UseBrakeNotification : MonoBehaviour {
	static bool firstRun = false;
	static bool showed = false;

	public UISprite useBrakes;
	public float appearTime = 7f;

	IEnumerator Start () {
		// First race: no hint. Second race: the hint shows and showed is set. Later races: no
		// hint.
		if ( !firstRun ) {
			firstRun = true;
			yield break;
		}

		if ( showed ) {
			yield break;
		}
		showed = true;
		useBrakes.gameObject.SetActive ( true );
		Holoville.HOTween.HOTween.To( useBrakes, appearTime, new Holoville.HOTween.TweenParms()
		                                                      .Prop("alpha", 0)
		                                                      .Ease( Holoville.HOTween.EaseType.Linear )
		                                                      .OnComplete( 
		                    delegate( Holoville.HOTween.TweenEvent data ) {
			                    useBrakes.gameObject.SetActive( false );
		                    }));
	}
}
