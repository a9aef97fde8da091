/*
 * Runs app-wide setup as a MonoBehaviour. Awake applies stored volumes, registers the player
 * profile, records the first login date and grants a comeback prize based on the days since the
 * last stored launch. Start keeps the screen awake, caps the frame rate, starts analytics and
 * hooks the anti-cheat detector. Each scene load unpauses the game and flags players with negative
 * balances, who then get a full-screen ad.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

public class GameSingleton : MonoBehaviour 
{
    private const string FIRST_LOGIN_KEY = "FIRST_LOGIN";
    private const string MUSIC_KEY = "music_volume";
    private const string SOUND_KEY = "sound_volume";

    public static DateTime FirstLogin
    {
        get
        {
            // Falls back to the current time when Awake has not yet stored the key.
            return DateTime.Parse(PlayerPrefs.GetString(FIRST_LOGIN_KEY, DateTime.Now.ToString()));
        }
    }

    private void OnLevelWasLoaded(int level)
    {
		PauseManager.setPause(false, true);
        DetectCheaters();
		if (DataModel.PlayerInfo.IsCheater)
		{
			FullScreenAds.Show();
		}

	}
	
    public static void DetectCheaters()
    {
        var playerInfo = DataModel.PlayerInfo;
        // Negative gold or premium gold marks the player as a cheater; this check sets the flag
        // but never clears it.
        if (playerInfo.Gold < 0 || playerInfo.PremiumGold < 0)
        {
            playerInfo.IsCheater = true;
        }

    }

    #region Lifecycle

    private void Awake()
    {
        AdjustSound();
        // The profile is loaded into the pool before a login at start can answer.
        InstancePool.Add(DataModel.PlayerInfo);
        if (!PlayerPrefs.HasKey(FIRST_LOGIN_KEY))
        {
            PlayerPrefs.SetString(FIRST_LOGIN_KEY, DateTime.Now.ToString());
        }

        GivePushPrizes();
    }

    void GivePushPrizes()
    {
        const string key = "lastlogined";
        var currentDateObject = DateTime.Now;
        // With no stored value the default is now, so a first run gives a zero difference and no
        // prize.
        var lastLogined = PlayerPrefs.GetString(key, currentDateObject.ToString());
        DateTime lastLoginDateObject = DateTime.Parse(lastLogined);

        var difference = DateTime.Now - lastLoginDateObject;

        // Eight days away grants a car, five days grants 15 premium and two days grants nothing;
        // the 3- and 7-day thresholds line up with the reminders scheduled by LocalPushProvider.
        if (difference.TotalDays >= 7)
        {
            var lootCars = new List<string>() { "CarCamaro", "CarMosquito", "CarFerrari" };

            // The first listed car the player lacks is chosen; if all three are owned, the default
            // CarFerrari is passed.
            var carId = "CarFerrari";
            foreach (var lootCar in lootCars)
            {
                if (!DataModel.Inventory.IsCarInInventory(lootCar))
                {
                    carId = lootCar;
                    break;
                }
            }

            PromocodeManager.ApplyAction("addCar", new Dictionary<string, object>() { { "value", carId } });
        }
        else if (difference.TotalDays >= 3)
        {
            PromocodeManager.ApplyAction("addPremium", new Dictionary<string, object>() { { "value", 15 } });
        }
        // The stamp is rewritten on every launch, so the gap is measured from the last launch, not
        // from the last prize.
        PlayerPrefs.SetString(key, currentDateObject.ToString());
    }

    public static void AdjustSound()
    {
        // Music is muted in the editor, and stored volumes default to 1; NGUI's sound volume then
        // mirrors the master level.
        MasterAudio.PlaylistMasterVolume = Application.isEditor ? 0 : PlayerPrefs.GetFloat(MUSIC_KEY, 1f);
        MasterAudio.MasterVolumeLevel = PlayerPrefs.GetFloat(SOUND_KEY, 1f);
        NGUITools.soundVolume = MasterAudio.MasterVolumeLevel;
    }

    private void IntegrateAnalytics()
    {
        UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_PROJECT_ID");
        GoogleAnalytics.Client.AppVersion = BundleUtilities.BundleVersion;
        GoogleAnalytics.StartTracking();
    }

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;

        IntegrateAnalytics();

        // The callback marks the loaded profile as a cheater when the detector reports cheating,
        // and skips that when no profile exists.
        CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.StartDetection(CheaterDetected);
    }

    private void CheaterDetected()
    {
        PlayerInfo playerInfo = DataModel.PlayerInfo;
        if (playerInfo == null)
        {
            return;
        }
        playerInfo.IsCheater = true;
    }
    #endregion

    public static bool NGUIGlobalFilter(Vector2 position)
    {
        // Returns true when NGUI's raycast at that screen point hits nothing, meaning the position
        // is not over UI.
        return UICamera.Raycast(new Vector3(position.x, position.y, 0)) == false;
    }
}
