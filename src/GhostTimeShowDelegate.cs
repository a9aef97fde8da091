/*
 * Feeds a DynamicScrollView with one row per ghost time, numbered from 1. Each row shows the
 * formatted time and highlights the signed-in player's own row. Init must store the list before
 * the view asks for rows.
 */
using System.Collections.Generic;
using ObreDor.Social;
using UnityEngine;

public class GhostTimeShowDelegate : ScrollViewDelegate {

	public DynamicScrollView scrollView;
	private List<GhostTime> result;
	public PlayerTopItem prefab;

	public void Init(List<GhostTime> list) {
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
		var player = result[index].player;
		var currentId = SocialNetworkManager.CurrentSocial.GetOfflineMe.Id;
		bool failedTime = (!result[index].finished || result[index].time > 9000);
		
		playerObject.SetPlayerData(
			index + 1,
			null,
			player.DisplayName,
			SystemExtensions.FormatFloatToTime(result[index].time),
			player.Id == currentId,
			failedTime
		);
		playerObject.addValue = player.Id;
		// The avatar loads through a callback, so the row is returned first and gets its texture
		// when the callback runs.
		player.GetTexture(delegate(Texture texture) {
			playerObject.SetAvatarTexture(texture);
		});
		return playerObject.gameObject;
	}
}
