/*
 * Offers revive choices after a race is interrupted. Show displays the free, gold and abort
 * options, unless the video revives are all used, in which case it goes straight to the finish
 * window. HideAndShowFinishWindow ignores calls while nothing is shown or a video revive is
 * pending, unless forced; otherwise it hides the options, closes the open windows and fades in the
 * finish window. WaitForContinue marks a revive as pending and unpauses; HideAndContinue hides the
 * options and clears that mark.
 */
using Holoville.HOTween;
using ObreDor;
using UnityEngine;

public class ReviveManager : MonoBehaviour {

	public Showable reviveFreeGO;
	public Showable reviveGoldGO;
	public Showable AbortRaceGO;

	private bool isShown = false;

	private bool waitingForContinue = false;

	public static ReviveManager Instance { get; private set; }

		private void Awake() {
		ReviveManager.Instance = this;
	}

	public void Show() {
		isShown = true;
		if( DataModel.RaceManager.CurrentRace.CanRevive( ReviveReason.Video ) == ReviveStatus.AllUsed ) {
			// isShown was just set, so this passes the guard unless a video revive is pending.
			HideAndShowFinishWindow( false );
		} else {
			reviveFreeGO.gameObject.SetActive( true );
			reviveFreeGO.Show();
			reviveGoldGO.gameObject.SetActive( true );
			reviveGoldGO.Show();
			AbortRaceGO.gameObject.SetActive( true ); 
			AbortRaceGO.Show();
		}
	}
	
	public void HideAndShowFinishWindow(bool force = false) {
		// If the countdown expires while a revive video plays, waitingForContinue keeps the race
		// from ending.
		if( !isShown || waitingForContinue ) {
			if( !force ) return;
		}
		SetOnPlace();

		// Hides the last window until the count is zero; each Hide must lower GetCountCreated, or
		// this loop never ends.
		while( Windows.GetCountCreated() > 0 ) {
			Windows.GetLastWindow().Hide( 0.0f );
		}

		Window window = Windows.Show( WindowType.FinishGame, false );
		UIPanel panel = window.GetComponentInChildren<UIPanel>();
		FadeOutGUI.instance.gameObject.SetActive( true );
		FadeOutGUI.instance.FadeIn( 0.3f, 4 );
		
		// The finish panel starts transparent and tweens to full alpha over 0.1 seconds.
		panel.alpha = 0;
		HOTween.To( panel, 0.1f, new TweenParms().Prop( "alpha", 1 ).Ease( EaseType.Linear ) );
	}
	
	public void ShowLoginWindow() {
	}
	
	public void WaitForContinue(){
		waitingForContinue = true;
		PauseManager.setPause( false, false );
	}	
	
	public void HideAndContinue(){
		if( !isShown) return;
		SetOnPlace();
		waitingForContinue = false;
	}
	
	private void SetOnPlace() {
		isShown = false; 
		if( reviveFreeGO != null ){
			reviveFreeGO.HideImmediate();
			reviveFreeGO.gameObject.SetActive( false );
		}
		if( reviveGoldGO != null ){
			reviveGoldGO.HideImmediate();
			reviveGoldGO.gameObject.SetActive( false );
		}
		if( AbortRaceGO != null ){
			AbortRaceGO.HideImmediate();
			AbortRaceGO.gameObject.SetActive( false );
		}
	}
}
