/*
 * Records the car this component sits on as a ghost track and uploads it, and replays such tracks
 * as ghost cars. Record starts a fresh PVPData with the weekly seed, the current car's id, color
 * and vinyl, and a first frame, and it subscribes to the current race's status events. Update then
 * appends a pose frame about every frequency seconds while recording. Race status changes pause or
 * resume the race timer, and on finish or kill they store the result. GhostTrackPlayer moves a
 * ghost along the stored frames with the same pacing.
 */
using ObreDor.Constants;
using ObreDor.Social;
using MiniJSON;
using UnityEngine;

public class GhostRecorder : MonoBehaviour
{
	public float frequency = 0.3f;
	public bool recordOnStart;
	public bool shouldPlayOnStart;
    public PVPData data;
    
    /// <summary>
    /// Seconds since the last stored frame. Each new frame stores this value as its timeSLL, which
    /// playback uses as that segment's duration.
    /// </summary>
    private float timer;
    /// <summary>
    /// Race time that becomes finishTime. It advances only while countTime is true.
    /// </summary>
    public float commontimer;
    private bool recording;    
    private bool countTime;

    public static GhostRecorder activeRecorder;

    private void Start()
    {
    	if(recordOnStart)
			Record();
		// This runs after any Record call made before or during Start, so the user id lands on the
		// PVPData that is actually being recorded.
		if(SocialNetworkManager.CurrentSocial.GetOfflineMe != null)
			data.userId = SocialNetworkManager.CurrentSocial.GetOfflineMe.Id;
        commontimer = 0;
		countTime = true; 
    }
    
	[ContextMenu("Start Record")]
    public void Record()
    {
		data = new PVPData();
		data.seed = GamePlayManager.GetWeekServerSeed();
		data.carId = DataModel.Inventory.CurrentCar.id;
		data.colorId = DataModel.Inventory.CurrentCar.GetIdInSlot(BuyableItemType.Color);
		data.vynilId = DataModel.Inventory.CurrentCar.GetIdInSlot(BuyableItemType.Vynil);
		// The first frame is stored with time 0. keys is kept equal to the number of frames, and
		// playback uses it to find the last frame.
		data.frames.Add(new PVPFrame(0, transform.position, transform.rotation));
		data.keys++;
        // Only the first recorder that starts while none is registered becomes activeRecorder,
        // which the challenge results window reads.
        if (activeRecorder == null)
            activeRecorder = this;
		recording = true;

		DataModel.RaceManager.CurrentRace.RaceStatusChanged += HandleRaceStatusChanged;
    }

	private void HandleRaceStatusChanged (Race race)
	{
		// Timing follows the race status even when nothing is being recorded, so commontimer stops
		// in pause and end states and resumes on Starting.
		if(race.Status == RaceState.Paused 
		   || race.Status == RaceState.Aborted 
		   || race.Status == RaceState.Finished
		   || race.Status == RaceState.Killed ) 
		{
			countTime = false;
		}
		if(race.Status == RaceState.Starting) 
		{
			countTime = true;
		}
		if(!recording)
			return;
		// Finished counts as a completed run only if the game is not over. Killed stores 99999 as
		// the time and marks the run unfinished, and the results window shows that as a crash.
		if(race.Status == RaceState.Finished && !GamePlayManager.instance.IsGameOver())
		{
			data.finishTime = commontimer;
			data.crashPosition = transform.position;
			data.finished = true;
		}
		if(race.Status == RaceState.Killed)
		{
			data.finishTime = 99999;
			data.crashPosition = transform.position;
			data.finished = false;
		}
	}

	private void Update()
	{	
		timer += Time.deltaTime;
        if(countTime)
            commontimer += Time.deltaTime;

		// Example: with frequency 0.3 at 60 fps, timer passes 0.3 after about 19 frames, so the
		// frame stores a timeSLL near 0.317 rather than exactly 0.3.
		if (timer > frequency)
		{
			if (recording)
			{
				data.frames.Add(new PVPFrame(timer, transform.position, transform.rotation));
				data.keys++;
			}
			timer = 0;
		}
	}
    void OnDestroy()
    {
        activeRecorder = null;
		DataModel.RaceManager.CurrentRace.RaceStatusChanged -= HandleRaceStatusChanged;
    }
    public void CloudStore()
    {
		if(recording)
			SaveTrack();
	}

	public void SaveTrack()
	{
		var dic = data.SimpleSerialize(3);
		ParseServer.SaveUserGhost(dic, trackSaved);
	}
	
	public static void trackSaved(bool result)
	{
	}
}
namespace ObreDor.Ghosts
{
	/// <summary>
	/// Replays a PVPData track as straight segments between recorded frames, and each segment takes
	/// its end frame's recorded time.
	/// </summary>
	public class GhostTrackPlayer : MonoBehaviour
	{
		public TextMesh playerNameText;
		public MeshRenderer playerAvatar;
		public ParticleSystem crashVfx;
        public MeshRenderer body;
		public PVPData data;
		public bool playOnStart;
		private bool shouldPlay;
		private int currentIndex;

		private float mVelocity;
		private Vector3 mDirection;
		private float stepDistance;
		private float currentDistance;
		private float compensationDistance;
		
		private float koeff = 1;
		
		private void Start()
		{
			if(playOnStart)
				Play("Player");
		}

		public void Play(string playerID)
		{
			SetPlayerInfo(playerID);
			transform.position = data.frames[0].position;
			currentIndex = 0;
			calcNextPoint();
			shouldPlay = true;
		}

		/// <summary>
		/// This reads the frame after currentIndex, so Play needs at least two frames. Speed is
		/// segment length over recorded time: frames at (0,0,0) and (3,0,0) with timeSLL 0.3 give
		/// 10 units per second.
		/// </summary>
		private void calcNextPoint()
		{
			var point = data.frames[currentIndex+1].position;
			var t = data.frames[currentIndex+1].timeSLL * koeff;
			mDirection = point - data.frames[currentIndex].position;
			stepDistance = mDirection.magnitude;
			mVelocity = stepDistance / t;
			// Overshoot is carried over. If the last step reached 3.2 on a segment 3 long, the
			// next segment starts 0.2 along its direction.
			transform.position = data.frames[currentIndex].position + mDirection.normalized * compensationDistance;
			currentDistance = compensationDistance;
			compensationDistance = 0;
			doRatation();
			currentIndex++;
		}
		
		private void Update()
		{
			if(!shouldPlay)
				return;
			var v = mVelocity*Time.deltaTime;
			currentDistance += v;
			transform.position += mDirection.normalized * (v);
			if(currentDistance >= stepDistance)
			{
				//one step done
				compensationDistance = currentDistance - stepDistance;
				// keys-1 is the last frame index, so the component disables itself once the final
				// frame is reached.
				if(currentIndex < data.keys-1)
				{
					//calc next step-point
					calcNextPoint();
				}
				else
				{
					//end
					enabled = false;
				}
			}
		}

		private void doRatation()
		{
			var t = data.frames[currentIndex+1].timeSLL *koeff;

			// Rotation is tweened linearly to the next frame's rotation over the same duration as
			// the move. It runs before currentIndex advances, so both target the same frame.
			Holoville.HOTween.HOTween.To(transform, t, new Holoville.HOTween.TweenParms().Prop("rotation",data.frames[currentIndex+1].rotation).Ease(Holoville.HOTween.EaseType.Linear));
		}

		public void SetPlayerInfo(string playerID)
		{
			playerNameText.text = playerID;
		}

		public void SetAvatar(Texture Avatar = null)
		{
			// A null texture leaves the current avatar unchanged.
			if(Avatar != null)
				playerAvatar.material.mainTexture = Avatar;
		}
	}
}
