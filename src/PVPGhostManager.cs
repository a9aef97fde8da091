/*
 * Sets up a ghost race and defines the recorded track data. In Awake, PVPGhostManager spawns one
 * ghost car per track in PVPGhostPreloader.tracksToPlay and applies that track owner's avatar,
 * vinyl and color. It then fixes the race mode to a 10 km distance run and starts the race. In
 * Start it attaches a GhostRecorder to the local player's car, so the new run is recorded while
 * the ghosts play. PVPData holds a track's frames and result fields and computes rating changes,
 * and PVPFrame is one sampled pose.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using System;
using ObreDor.Ghosts;
using ObreDor.Social;

public class PVPGhostManager : MonoBehaviour 
{
	public PlayerCarMotor presetuppedMotor;
	public PlayerControl presetuppedControl;
    public List<GameObject> prefabs;
	public List<string> fakeJSONS;
	string[] friendIds;
	public Texture[] tempTextures;
	private void Awake()
	{
		// Unity calls Awake even on a disabled component, so this check keeps a disabled manager
		// from spawning ghosts and starting the race.
		if(!enabled)
			return;
		SpawnGhosts();
		
		Race.pickRaceMode = new PickRaceMode ()
		{
			missionType = MissionType.Distance,
			kilometers = 10,
			trafficDensity = 75f,
			trafficSpeed = 50f,
			revTrafficDensity = 80f,
			revTrafficSpeed = 55f,
		};
		DataModel.RaceManager.StartRace(); 
	}
	private void Start()
	{
		var recorder = LocalPlayer.instance.motor.gameObject.AddComponent<GhostRecorder>();
		recorder.Record();
	}

	public void SpawnGhosts()
	{
		foreach(var data in PVPGhostPreloader.tracksToPlay)
		{
            foreach (GameObject prefab in prefabs)
            {
                // Prefabs are matched to the track's car id by name, ignoring case. A track with
                // no matching prefab spawns no ghost.
                if (prefab.name.ToLower() == data.carId.ToLower())
                {
                    // The ghost starts at the first recorded pose, so playback begins where the
                    // recording did.
                    GameObject go = (Instantiate(prefab.transform, data.frames[0].position, data.frames[0].rotation) as Transform).gameObject;
                    if (go != null)
                    {
						var track = go.GetComponent<GhostTrackPlayer>();
                        track.data = data;
						var player = SocialNetworkManager.CurrentSocial.GetOfflineUser(track.data.userId);
						player.GetTexture(texture=>{
								track.SetAvatar(texture);
							});
						track.Play(player.DisplayName);
						// A null vinyl id, or one the garage does not have, falls back to
						// "VynilDefault". This also overwrites the id stored in the track data.
						if(data.vynilId == null || !GarageManager.Instance.HasItem(data.vynilId))
							data.vynilId = "VynilDefault";
						GarageManager.Instance.GetItem(data.vynilId, item=>{
								var vinyl = item as VynilBuyableItemView;
								var vinylData = vinyl.BuyableItem as VynilBuyableItem;
								AssetsLoader.LoadObj<Texture2D>(data.vynilId, vinylData.textureName, texture=>{
										// Only materials whose name contains "body" receive the
										// vinyl texture under "_VinylTex". The color step below
										// uses the same filter.
										foreach(var mat in track.body.materials)
										{
											if(mat.name.ToLower().Contains("body"))
											{
												mat.SetTexture("_VinylTex", texture);
											}
										}
									});
							});
						GarageManager.Instance.GetItem(data.colorId, item=>{
								var color = item as ColorBuyableItemView;
								var colorData = color.BuyableItem as ColorBuyableItem;
								Material material = null;
								foreach(var mat in track.body.materials)
								{
									if(mat.name.ToLower().Contains("body"))
									{
										material = mat;
										MaterialManager.Instance.ChangeColorImmediate(material, colorData.MaterialForScene());
									}
								}
							});
						
                    }
                }
            }
		}
	}

	public PVPData LoadTrack(string json)
	{
		// Parses the JSON with MiniJSON and fills a new PVPData through Load.
		var dic = Json.Deserialize(json) as Dictionary<string, object>;
		var ghost = new PVPData();
		ghost.Load(dic);
		return ghost;
	}
	
	private void Update()
	{
	}
}
[Serializable]
public class PVPData : SerializableClass
{
	/// <summary>
	/// The constructor creates this list empty. keys counts its entries, and GhostTrackPlayer uses
	/// keys to find the last frame.
	/// </summary>
	public List<PVPFrame> frames;
	public int keys;
	public string carId;
	public string colorId;
	public string vynilId;
	public string userId;

	public int seed;
	public bool finished;
	public float finishTime;
	public int rating;
	public Vector3 crashPosition;
	
	public PVPData()
	{
		frames = new List<PVPFrame>();
	}

	public static PVPData DataFromDictionary(Dictionary<string, object> dictionary)
	{
		var current = new PVPData();
		current.Load(dictionary);
		return current;
	}
	
	
	//RATING CALCULATION:
	//Where:
	//rAwin = Player A’s rating before the match,
	//rAwin = Player A’s rating after the match,
	//rBlose = Player B’s rating before the match,
	//rBlose = Player B’s rating after the match,
	//SAwin, SBwin = Player A and B’s grades in the match, respectively (1 for a win, 0.5 for a draw, 0 for a loss),
	//Formulae
	//1)EAwin = 1/(1 + 10^((rBlose - rAwin)/400)),
	//2)EBlose = 1/(1 + 10^((rAwin - rBlose)/400)),
	//3)rAwin’ = rAwin + K * (SAwin – EAwin),
	//4)rBlose’ = rBlose + K * (SBwin – EBlose) =  rBlose + K * (1 – SAwin – EBlose).

	//Also, if the difference between ratings of players respect 400 rating scores, match will not affect ranking.
	public static int CalculateDelta(int winnerRating, int loserRating, float result)
	{
		// Example: with a first rating of 1600, a second of 1400 and a result of 0, the exponent
		// is -0.5, expected is about 0.76 and K is 40. The delta is 40 × (0 − 0.76) ≈ −30.4, which
		// rounds to −30. Equal ratings and a win give 40 × 0.5 = 20.
		var rdelta = Mathf.Abs(winnerRating - loserRating);
		if(rdelta >= 400)
			return 0;
		
		var exponent = (loserRating - winnerRating)*1.0f / 400;
		var expected = 1.0f / (1 + Mathf.Pow(10,exponent));
		
		var koeff = 40f;
		// K depends only on the first rating: 10 above 2400, 20 above 2100, otherwise 40.
		if(winnerRating > 2400)
			koeff = 10f;
		else if(winnerRating > 2100)
			koeff = 20f;
		
		var delta = koeff*(result - expected);
		return Mathf.RoundToInt(delta);
	}
}

[Serializable]
public class PVPFrame : SerializableClass
{
	/// <summary>
	/// Seconds since the previous frame, with 0 on a recording's first frame. Playback uses each
	/// value as the duration of the segment ending at that frame.
	/// </summary>
	public float timeSLL;
	public Vector3 position;
	public Quaternion rotation;

	public PVPFrame()
	{

	}
	public PVPFrame(float t, Vector3 pos, Quaternion rot)
	{
		this.timeSLL = t;
		this.position = pos;
		this.rotation = rot;
	}
}
