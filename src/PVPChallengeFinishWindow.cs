/*
 * Shows the outcome of a one-on-one ghost challenge. Start takes the local run from
 * GhostRecorder.activeRecorder and the rival from the first preloaded track. Init scores the race
 * and updates both ratings held in PVPGhostPreloader. It also reports the result through
 * ParseServer.FinishResults and fills the labels, winner highlight and retry button.
 */
using ObreDor.Social;
using UnityEngine;

public class PVPChallengeFinishWindow : MonoBehaviour
{
	public SocialPlayerViewCustom meView;
	public SocialPlayerViewCustom rivalView;
	public GameObject winGO;
	public GameObject loseGO;
	public UILabel[] ratingDeltas;
	public UILabel myTimeLabel;
	public UILabel rivalTimeLabel;
	public UILabel myRating;
	public UILabel otherRating;
	public Color winColor;
	public Color loseColor;
	public GameObject retryGO;

	void Start()
	{
		// At the end of a challenge race: the player's recorded run against the rival's.
		if(!PVPGhostPreloader.isChallenge)
			return;
		var mine = GhostRecorder.activeRecorder.data;
		Init(!mine.finished, mine.finishTime, PVPGhostPreloader.tracksToPlay[0]);
	}

	public void Init(bool meCrashed, float myTime, PVPData rival)
	{
		var social = SocialNetworkManager.CurrentSocial;
		meView.Init(social.GetOfflineMe);
		rivalView.Init(social.GetOfflineUser(rival.userId));
		var result = FinishResult(myTime, meCrashed, rival.finishTime, !rival.finished);
		// A draw (0.5) is not greater than 0.5, so it is displayed as a loss.
		var isWinner = result > 0.5f;
		// The same delta is added to the player's rating and subtracted from the rival's, and the
		// labels show its absolute value. Example: with both at 1500, a win gives +20, and the
		// rival drops to 1480.
		var ratingDelta = PVPData.CalculateDelta(PVPGhostPreloader.myRating, PVPGhostPreloader.otherRating, result);
		
		foreach (var label in ratingDeltas) 
		{
			label.text = Mathf.Abs(ratingDelta).ToString();
		}
		
		PVPGhostPreloader.myRating += ratingDelta;
		myRating.text = PVPGhostPreloader.myRating.ToString();
		myRating.color = isWinner ? winColor : loseColor;
		PVPGhostPreloader.otherRating -= ratingDelta;
		otherRating.text = PVPGhostPreloader.otherRating.ToString();
		otherRating.color = isWinner ? loseColor : winColor;
		
		ParseServer.FinishResults(social.GetOfflineMe.Id, rival.userId, result, null);
		
		if(isWinner)
			meView.myTexture.cachedTransform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		if(!isWinner)
			rivalView.myTexture.cachedTransform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		
		myTimeLabel.text = meCrashed? "CRASH" : myTime.FormatFloatToTime();
		rivalTimeLabel.text = rival.finished? rival.finishTime.FormatFloatToTime() : "CRASH";
		winGO.SetActive(isWinner);
		loseGO.SetActive(!isWinner);
		// The retry count drops on every display. With 1 retry left it becomes 0, and the button
		// is hidden.
		retryGO.SetActive(--PVPGhostPreloader.retriesCount > 0);
	}

	private static float FinishResult(float myTime, bool crashed, float userTime, bool otherCrashed)
	{	
		// Crash status decides first. Times are compared only when both runs finished, and the
		// lower time wins.
		if(crashed && !otherCrashed)
			//ME = CRAASH
			//USER = OK
			return 0;
		if(!crashed && otherCrashed)
			//ME = OK
			//USER = CRAASH
			return 1;
		if(crashed && otherCrashed)
			//ME = CRAASH
			//USER = CRAASH
			return 0.5f;
		if(myTime == userTime)
			//ME = OK
			//USER = OK
			//SAME TIME
			return 0.5f;
		if(myTime < userTime)
			//ME = OK
			//USER = OK
			return 1;
		
			
		return 0;
	}
}
