/*
 * Holds a scene singleton that lists interstitial ad providers, here only AdMob, and shows the
 * first provider with a loaded ad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObreDor.Social;
using UnityEngine;

public class InterstitialAdsManager : MonoBehaviour {

	public string supersonicKey;
	public string admobKey;

	public static InterstitialAdsManager Instance { get; private set; }
	private readonly List<IInterstitialAds> ads = new List<IInterstitialAds>();

	void Awake() {
		if(Instance != null) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
	}

	void Start() {
		ads.Add(new AdmobInterstitialAds(admobKey));
	}

	public static bool CanShow() {
		return Instance.ads.Any(ad => ad.CanShow());
	}

	public static void ShowInterstitial(Action callback) {
		// At most one ad is shown; when none has loaded, nothing shows and the callback is not
		// called.
		foreach(var ad in Instance.ads) {
			if(!ad.CanShow()) {
				continue;
			} else {
				ad.Show(callback);
				return;
			}
		}
	}
}
