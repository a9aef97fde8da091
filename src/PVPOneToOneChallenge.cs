/*
 * Opens the one-to-one ghost challenge menu. After the same login and VK group checks as the
 * friends menu, it fetches the player's profile and asks the server for the player's and a rival's
 * results for the current car. It then fills both sides with avatars, ratings and car names. It
 * stores the rival's ghost as the only track in PVPGhostPreloader's static fields, marks the race
 * as a challenge, resets the retry count and enables the start button.
 */
using System.Collections.Generic;

using Parse;

using UnityEngine;
using ObreDor.Social;


public class PVPOneToOneChallenge : MonoBehaviour {
	public GameObject LoadingTab;
	public GameObject LoginTab;
	public GameObject JoinTab;
	public GameObject MainViewTab;

	public GameObject StartButton;
	public GameObject DisabledStartButton;
	public GameObject vkSocialButton;
	public GameObject fbSocialButton;

	public SocialPlayerViewCustom myView;
	public SocialPlayerViewCustom rivalView;
	public UILabel myRating;
	public UILabel otherRating;
	public UILabel myCar;
	public UILabel otherCar;

	public Color winColor;
	public Color loseColor;

	// Use this for initialization
	void Start () {
		var currentNetwork = SocialNetworkManager.CurrentSocial;
		if(!currentNetwork.IsLoggedIn) {
			LoginTab.SetActive(true);
			JoinTab.SetActive(false);
			LoadingTab.SetActive(false);
			MainViewTab.SetActive(false);
		} else {
			// As in the friends menu, only VK requires group membership before loading.
			if(currentNetwork.name != "vk") {
				LoadGhosts();
				return;
			}

			var gameGroupId = WellalorConfig.GetOfficialGroup();
			currentNetwork.IsGroupJoined(gameGroupId, delegate(Result<bool> result) {
				if(result.value) {
					LoadGhosts();
				} else {
					LoadingTab.SetActive(false);
					fbSocialButton.SetActive(currentNetwork.name == "fb");
					vkSocialButton.SetActive(currentNetwork.name == "vk");
					JoinTab.SetActive(true);
				}
			});
		}
	}

	[ContextMenu("Load Ghosts")]
	void LoadGhosts() {
		var social = SocialNetworkManager.CurrentSocial;
		
		social.GetMe(delegate(Result<SocialPlayer> meResult) {
			var me = meResult.value;
			// Without the own profile the menu asks for a login again.
			if(me == null) {
				LoadingTab.SetActive(false);
				LoginTab.SetActive(true);
				return;
			}
			var myCarData = DataModel.Inventory.CurrentCar;
			ParseServer.GetGhostRivals(me.Id,
			                           myCarData.id,
			                           delegate(GhostTimeExtended meData, GhostTimeExtended rivalData) {
				PVPGhostPreloader.myRating = meData.rating;
				PVPGhostPreloader.otherRating = rivalData.rating;
				PVPGhostPreloader.isChallenge = true;
				PVPGhostPreloader.retriesCount = 3;
				var userIds = new List<string> {
					rivalData.userId
				};

				social.GetUsers(
					userIds,
					delegate(Result<Dictionary<string, SocialPlayer>> rivalResult) {
						// Expects the returned map to hold the rival's id.
						var rivalPlayer = rivalResult.value[rivalData.userId];
						myView.Init(me);
						rivalView.Init(rivalPlayer);
						myRating.text = meData.rating.ToString();
						otherRating.text = rivalData.rating.ToString();
						// A tie colours the player's rating as a win and the rival's as a loss,
						// for example 1200 against 1200.
						myRating.color = meData.rating >= rivalData.rating ? winColor : loseColor;
						otherRating.color = meData.rating < rivalData.rating ? winColor : loseColor;	

						GarageManager.Instance.GetCar(
							DataModel.Inventory.CurrentCar.id,
							delegate (CarBuyableItemView  myCarView){
								myCar.text = myCarView.label;
							}
						);
						// Needs rivalData.pvpData, which is set only when the rival's record has a
						// "data" map.
						GarageManager.Instance.GetCar(
							rivalData.pvpData.carId,
						    delegate (CarBuyableItemView  carView){
								otherCar.text = carView.label;
							}
						);
						FillPlayList(rivalData.pvpData);
						LoadingTab.SetActive(false);
						MainViewTab.SetActive(true);
						DisabledStartButton.SetActive(false);
						StartButton.SetActive(true);
					}
				);

			});
		}, false);
	}

	void FillPlayList(PVPData data) {
		// Both lists hold only the rival's ghost, replacing any friends data loaded before.
		PVPGhostPreloader.ghostDatas = new List<PVPData> () { data };
		PVPGhostPreloader.tracksToPlay = new List<PVPData> () { data };
	}

}
