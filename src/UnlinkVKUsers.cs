/*
 * At start, for a logged-in user of the network named "vk" who is not in the configured admin
 * list, checks membership of the unofficial group. If the user is a member, joins the official
 * group, and once that call answers, sends an execute request to leave the unofficial one.
 */
using System.Collections.Generic;
using ObreDor;
using ObreDor.Social;
using UnityEngine;

public class UnlinkVKUsers : MonoBehaviour
{
	#region Monobehaviour
	private void Start()
	{
		ISocialNetwork social = SocialNetworkManager.CurrentSocial;
		if (!social.IsLoggedIn || social.name != "vk")
			return;

		List<string> admins = WellalorConfig.GetStringList("admins");
		if (admins.Contains(com.playGenesis.VkUnityPlugin.VkApi.currentToken.user_id))
			return;
		
		string official = WellalorConfig.GetOfficialGroup();
		string unOfficial = WellalorConfig.GetUnOfficialGroup();
		social.IsGroupJoined(unOfficial, result =>
		{
			if (!result.value)
				return;
			social.JoinGroup(official, joinResult =>
			{
				// Runs whatever joinResult holds.
				social.CallMethod("execute.leaveGroups?groups=" + unOfficial, null);
            });
		});
	}
	#endregion
}
