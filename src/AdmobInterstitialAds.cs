/*
 * Wraps one AdMob interstitial behind IInterstitialAds. The constructor starts loading an ad and
 * CanShow reports whether it has loaded. Show displays the ad, starts loading a fresh one at once,
 * and then calls the callback.
 */
using UnityEngine;
using ObreDor.Social;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using System;

public class AdmobInterstitialAds : IInterstitialAds {

	private string key;
    private InterstitialAd interstitial;

	public AdmobInterstitialAds(string key) {
		this.key = key;
        CreateAds();
	}

    private void CreateAds() {
        interstitial = new InterstitialAd(key);
        AdRequest request = new AdRequest.Builder().Build();
            interstitial.LoadAd(request);
        interstitial.OnAdClosed += (object sender, System.EventArgs args) => {
            ((InterstitialAd)sender).Destroy();
        };
    }

	public bool CanShow() {
        return interstitial.IsLoaded();
    }

    public void Show(Action callback) {
        interstitial.Show();
        CreateAds();
        callback.CallCallback();
    }

}
