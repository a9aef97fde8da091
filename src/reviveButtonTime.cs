/*
 * Countdown revive button. Each enable records the current time as the full span. Update lowers
 * time with unscaled delta, so it keeps running while the game is paused, and maps the remainder
 * onto the slider. At zero it asks ReviveManager to show the finish window. A tap revives by
 * video, after marking the revive as pending, or through ReviveCar for the set reason, showing a
 * not-enough-money window on NoGold.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using ObreDor;

public class reviveButtonTime : MonoBehaviour {

	public UISlider slider;

	public TBFingerDown tbTap;
	
	public ReviveReason reason;

	private bool started;

	public float time = 30;

	public float initialtime = 30;

	private void Start () {
		// Starts hidden until the revive flow activates it.
		this.gameObject.SetActive( false );
	}

		// Use this for initialization
	void OnEnable () {
		// initialtime takes whatever time holds at enable; time itself is not reset here.
		initialtime = time;
		started = true;
		slider.value = 1;
	
		if( tbTap != null ){
			// The tap handler added here is removed in OnDisable, so repeated enables do not stack
			// handlers.
			tbTap.OnFingerDown += OnTap;	
		}
		
		Race race = DataModel.RaceManager.CurrentRace;
		if( race == null ) {
			gameObject.SetActive( false );	
		}
	}
	
	void OnDisable () {
		if( tbTap != null ){
			tbTap.OnFingerDown -= OnTap;
		}
	}
	
	private void OnTap( TBFingerDown sender ){
		if(reason == ReviveReason.Video){
			if( VideoManager.CanShowVideo() ){
				// Marks the revive as pending before the video, so the countdown expiring during
				// playback does not end the race.
				ReviveManager.Instance.WaitForContinue();
				VideoManager.ShowVideo( ReviveForReason );
			}
		} else {
			ReviveStatus status = GamePlayManager.instance.ReviveCar ( reason );
			if ( status == ReviveStatus.NoGold ) {
				Windows.Show( WindowType.NotEnoughMoneyOneButton, false );
			}
		}
	}
	
	void ReviveForReason( ShowResult result ){
		if( result != ShowResult.Finished ){
			return;
		}
		GamePlayManager.instance.ReviveCar ( reason );
	}
	
	public void OnClick()
	{
		this.OnTap( null );
	}
	
	// Update is called once per frame
	void Update () {
		if(!started)
			return;
		
		time -= Time.unscaledDeltaTime;
		slider.value = GameSystem.mapRange(0, initialtime, 0, 1, time);
		
		if( time <= 0 ) {
			// Runs each frame once time is at or below zero; after the first call hides the
			// options, later calls return early.
			ReviveManager.Instance.HideAndShowFinishWindow();
		}
	}
}
