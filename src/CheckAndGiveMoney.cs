/*
 * Grants a one-time premium reward of 100 through PromocodeManager on Android when a certain app
 * is installed, then records the grant.
 */
using ObreDor;
using System.Collections.Generic;
using UnityEngine;

public class CheckAndGiveMoney : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(DataModel.PlayerInfo.gaveMoney) return;
		
		if (UnityExtensions.platform == RuntimePlatform.Android && BundleUtilities.IsAppInstalled("me.draralor.trafficnation") == true) {
			var dic = new Dictionary<string, object>();
			dic.Add( "value", 100 );
			if(PromocodeManager.ApplyAction("addPremium", dic)) {
				Windows.Show(WindowType.RewardWindow, false);
			}
			// The flag is set and saved even if ApplyAction fails, so the check is not repeated.
			DataModel.PlayerInfo.gaveMoney = true;
			DataModel.PlayerInfo.SaveLocal();
		}
	}
}
