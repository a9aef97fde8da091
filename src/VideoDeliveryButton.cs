/*
 * Hidden when no video can be shown; on click it plays a video and force-applies the selected item
 * only if the video finished.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class VideoDeliveryButton : MonoBehaviour {
	public BuyButton buyButton;

	void Start() {
		if ( !VideoManager.CanShowVideo() ) {
			this.gameObject.SetActive( false );
		}
	}	
	
	void OnClick ( ){
		VideoManager.ShowVideo( delegate( ShowResult result ) {
			if( result != ShowResult.Finished ){
				return;
			}
			buyButton.FinishApplying ( BuyButton.Instance.selectedItem, true );
		});
	}
}
