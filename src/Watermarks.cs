/*
 * At start, shows the cheater marker only for flagged players; for a logged-in social user, shows
 * the name label and fills it with their full name once the profile request succeeds.
 */
using ObreDor;
using ObreDor.Social;
using UnityEngine;

public class Watermarks : MonoBehaviour 
{
	public GameObject cheater;
	public UILabel nameLabel;

	#region Monobehaviour
	private void Start()
	{
		cheater.SetActive(DataModel.PlayerInfo.IsCheater);
		ISocialNetwork social = SocialNetworkManager.CurrentSocial;
		nameLabel.gameObject.SetActive(social.IsLoggedIn);
		if (social.IsLoggedIn)
			social.GetMe(result =>
			{
				if (result.HasError)
					return;
				nameLabel.text = result.value.FullName;
			}, false);
	}
	#endregion
}
