/*
 * Opens the friends ghost race menu. It picks a tab from the login state and, on VK, from group
 * membership, then loads ghost results for the player's friends and self and shows them. It then
 * fetches their ghost race data. The loaded data goes into static fields that PVPOneToOneChallenge
 * also writes, with isChallenge telling which menu filled them. The start button is enabled only
 * after the second request returns.
 */
using UnityEngine;
using System.Collections.Generic;
using ObreDor.Social;

public class PVPGhostPreloader : MonoBehaviour {
	

	public GameObject LoadingTab;
	public GameObject LoginTab;
	public GameObject JoinTab;
	public GameObject MainViewTab;

	public GameObject StartButton;
	public GameObject DisabledStartButton;
	public GameObject vkSocialButton;
	public GameObject fbSocialButton;
	public GhostTimeShowDelegate scrollView;

	public static List<PVPData> ghostDatas;
	public static List<PVPData> tracksToPlay;
    /// <summary>
    /// This is the starting retry count; the challenge menu resets it to 3.
    /// </summary>
    public static int retriesCount = 3;
	public static int myRating;
	public static int otherRating;
	public static bool isChallenge;

	void Start() {
		var currentSocial = SocialNetworkManager.CurrentSocial;
		if(!currentSocial.IsLoggedIn) {
			LoginTab.SetActive(true);
			JoinTab.SetActive(false);
			LoadingTab.SetActive(false);
			MainViewTab.SetActive(false);
		} else {
			// Networks other than VK skip the group check and load at once.
			if(currentSocial.name != "vk") {
				LoadFriends();
				return;
			}

			var gameGroupId = WellalorConfig.GetOfficialGroup();
			currentSocial.IsGroupJoined(gameGroupId, delegate(Result<bool> result) {
				if(result.value) {
					LoadFriends();
				} else {
					LoadingTab.SetActive(false);
					// Only the button of the current network is shown on the join tab.
					fbSocialButton.SetActive(currentSocial.name == "fb");
					vkSocialButton.SetActive(currentSocial.name == "vk");
					JoinTab.SetActive(true);
				}
			});
		}
	}

	[ContextMenu("Load Ghosts")]
	void LoadFriends() {
		var social = SocialNetworkManager.CurrentSocial;

		var friendsIds = new List<string>();

		social.GetFriendsInGame((Result<List<SocialPlayer>> result) => {
			var list = result.value;
			// A failed friends request leaves the loading tab showing and makes no further
			// requests.
			if(list == null) {
				return;
			}
			foreach(var player in list) {
				friendsIds.Add(player.Id);
			}

			if(SocialNetworkManager.CurrentSocial.GetOfflineMe != null)
				friendsIds.Add(SocialNetworkManager.CurrentSocial.GetOfflineMe.Id);
			ObreDor.Social.ParseServer.GetGhostResults(
				friendsIds, 
				delegate(List<GhostTime> resultList) {
					// The menu may be destroyed before the reply arrives; Unity's null check on
					// the destroyed object stops the UI updates and keeps a later challenge's flag.
					if(LoadingTab == null) {
						return;
					}
					isChallenge = false;
					LoadingTab.SetActive(false);
					MainViewTab.SetActive(true);
					scrollView.Init(resultList);
					
					var ghostUserIds = new List<string>();
					foreach(var ghost in resultList)
						ghostUserIds.Add(ghost.userId);
					
					ParseServer.GetUserGhosts(ghostUserIds,
					                          delegate(List<PVPData> userGhosts) {
						if(DisabledStartButton == null) {
							return;
						}
						ghostDatas = userGhosts;
                        FillPlayList ( ghostDatas );
						// The list is rebuilt once the ghost data is stored.
						scrollView.Init(resultList);
						DisabledStartButton.SetActive(false);
						StartButton.SetActive(true);
					}
					);
					
					
				}
				);
		}, false);
	}

    void FillPlayList ( List<PVPData> data ) {
        // tracksToPlay is a new list with the same entries, so changes to it leave ghostDatas as
        // it is.
        tracksToPlay = new List<PVPData> ();
        foreach ( var info in data ) {
            tracksToPlay.Add ( info );
        }
        CheckGhostPlayerToShow.LoadExcluded ();
    }

}
