/*
 * On each garage start it shows a full-screen ad and counts visits. Except on WP8, it may then
 * offer the starter-pack video window and the name-change window.
 */
using ObreDor.Social;
using ObreDor;
using UnityEngine;

public class ChangePlayerName : MonoBehaviour {
	
	const string CHANGE_NAME = "changeName";
	
	static int garageCount = 0;
	public static int racesCount = 0;
	
	void Start () {
		FullScreenAds.Show();
		garageCount ++;
		if( Application.platform == RuntimePlatform.WP8Player ){
			return;
		}

		ShowStartBoostWindow();
		
		var winWasShown = PlayerPrefs.GetInt( CHANGE_NAME, 0 ) == 1;
		var hasName = !DataModel.PlayerInfo.PlayerName.Equals ("Player");
		// The name window needs all four: not logged in, the name still "Player", the window not
		// shown before, and more than two races played.
		if ( !SocialNetworkManager.CurrentSocial.IsLoggedIn && !hasName && !winWasShown && racesCount > 2) {
			Windows.Show( WindowType.PlayerNameWindow , false );
		} 
	}
	
	void ShowStartBoostWindow() {
		if( PlayerPrefs.HasKey( "show_starter_pack" ) ) {
			return;
		}
		
		if( !VideoManager.CanShowVideo() ) {
			return;
		}
		
		// Offered on the second garage visit within a day of first login; the PlayerPrefs key
		// ensures it is offered only once.
		if( UnbiasedTime.NowTime.Subtract( GameSingleton.FirstLogin ).TotalDays < 1 
				&& garageCount == 2 ) {
			Windows.Show( WindowType.StartBoostVideoAdWindow, false );
			GameAnalyticsEvents.Report ("show starter pack deal", null);
			PlayerPrefs.SetInt( "show_starter_pack", 1 );
		}
	}
}
