/*
 * Feeds a DynamicScrollView with one leaderboard row per challenge ghost result, numbered from 1,
 * that shows the rating in place of the time. Init must store the list before the scroll view asks
 * for Count or rows.
 */
using System.Collections.Generic;
using ObreDor.Social;
using UnityEngine;

public class GhostChallengeShowDelegate : ScrollViewDelegate {

	public DynamicScrollView scrollView;
	private List<GhostTimeExtended> result;
	public PlayerTopItem prefab;

	public void Init(List<GhostTimeExtended> list) {
		result = list;
		scrollView.Init();
	}

	public override int Count {
		get {
			return result.Count;
		}
	}

	public override GameObject ObjectAtIndex(int index) {
		var playerObject = Instantiate(prefab) as PlayerTopItem;
		playerObject.gameObject.AddComponent<CheckGhostPlayerToShow>();
		playerObject.collider.enabled = false;
		var player = result[index].player;
		var currentId = SocialNetworkManager.CurrentSocial.GetOfflineMe.Id;

		// A ghost counts as failed when its run is unfinished or slower than 9000, so a finished
		// run of 9000.5 is still failed.
		bool failedTime = (!result[index].finished || result[index].time > 9000);
			
		playerObject.SetPlayerData(
			index + 1,
			null,
			player.DisplayName,
			result[index].rating.ToString(),
			false,
			failedTime
		);
		playerObject.addValue = player.Id;
		player.GetTexture(delegate(Texture texture) {
			playerObject.SetAvatarTexture(texture);
		});
		return playerObject.gameObject;
	}
}
