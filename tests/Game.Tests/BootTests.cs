/*
 * Tests booting GameSingleton as a persistent scene object, and what it does at boot and at each
 * later level load. The constructor registers three car prefabs where the garage's loader looks,
 * so the comeback prize has cars to hand out. Boot adds the singleton and marks it to outlive
 * level loads, as the boot scene would. Each test sets player prefs or the data model first,
 * boots, runs engine frames, then checks the static state of audio, analytics, inventory and the
 * player.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.Detectors;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// GameSingleton as the boot scene holds it: sound, first login, comeback prizes, analytics,
    /// cheat detection and what each level load does.
    /// </summary>
    public class BootTests : GameTest
    {
        /// <summary>
        /// The order is the prize order: with 7 or more days away and the first n cars owned, the
        /// car at index n is given, and with all three owned none is added.
        /// </summary>
        private static readonly string[] LootCars = { "CarCamaro", "CarMosquito", "CarFerrari" };

        /// <summary>The garage's car prefabs where AssetsLoader finds them.</summary>
        public BootTests()
        {
            foreach (string id in LootCars)
            {
                // Each prefab carries a view whose item is a car of the same id, registered under
                // Garage/Car/id.
                GameObject prefab = EngineHost.NewPrefab(id);
                prefab.AddComponent<CarBuyableItemView>().item = new CarBuyableItem { id = id, itemType = BuyableItemType.Car };
                EngineHost.RegisterResource("Garage/Car/" + id, prefab);
            }
        }

        private static GameSingleton Boot()
        {
            GameSingleton singleton = Add<GameSingleton>();
            // Marked as the boot scene's singleton is, so it outlives the Garage level load in the
            // first test and can act on it.
            UnityEngine.Object.DontDestroyOnLoad(singleton.gameObject);
            return singleton;
        }

        [Fact]
        public void BootSetsSoundAndFirstLoginStartsServicesAndEachLevelLoadUnpausesAndPunishesACheater()
        {
            // The volumes are stored before Boot because the singleton applies them at boot: 0.5
            // goes to the master and NGUI sound volume, 0.25 to the playlist.
            PlayerPrefs.SetFloat("sound_volume", 0.5f);
            PlayerPrefs.SetFloat("music_volume", 0.25f);
            InterstitialAdsManager ads = Add<InterstitialAdsManager>();
            // The ads manager must also survive the Garage load, where exactly one interstitial is
            // expected to be shown.
            UnityEngine.Object.DontDestroyOnLoad(ads.gameObject);

            Boot();
            DateTime firstLogin = GameSingleton.FirstLogin;
            Frames(1);

            Assert.Equal(0.5f, MasterAudio.MasterVolumeLevel);
            Assert.Equal(0.25f, MasterAudio.PlaylistMasterVolume);
            Assert.Equal(0.5f, NGUITools.soundVolume);
            // Prefs start empty in each test, so the first login is taken as now and falls within
            // a minute of the check.
            Assert.True((DateTime.Now - firstLogin).TotalMinutes < 1);
            Assert.NotNull(UnityAnalytics.ProjectId);
            Assert.True(GoogleAnalytics.IsTracking);
            Assert.Equal(BundleUtilities.BundleVersion, GoogleAnalytics.Client.AppVersion);

            // Pause and a negative gold balance are set just before the load; the load must reset
            // the time scale to 1, keep the volume and mark the player a cheater.
            PauseManager.setPause(true);
            DataModel.PlayerInfo.Gold = -1;
            Application.LoadLevel("Garage");

            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0.5f, MasterAudio.MasterVolumeLevel);
            Assert.True(DataModel.PlayerInfo.IsCheater);
            Assert.Single(InterstitialAd.Shown);
        }

        [Fact]
        public void TheCheatDetectorFlagsThePlayer()
        {
            Boot();
            Frames(1);

            // Raising the detector after one frame checks that boot linked the detector to the
            // player's cheater flag.
            ObscuredCheatingDetector.Detect();

            Assert.True(DataModel.PlayerInfo.IsCheater);
        }

        /// <summary>
        /// 7 days or more: the first of the loot cars not owned (the last one when all are);
        /// 3 to 6 days: 15 premium; less: nothing. The login is then stored, so it is given once.
        /// </summary>
        [Theory]
        [InlineData(8, 0, "CarCamaro", 0)]
        [InlineData(7, 1, "CarMosquito", 0)]
        [InlineData(30, 2, "CarFerrari", 0)]
        [InlineData(7, 3, null, 0)]
        [InlineData(6, 0, null, 15)]
        [InlineData(3, 0, null, 15)]
        [InlineData(2, 0, null, 0)]
        public void TheComebackPrizeFollowsTheDaysAway(int daysAway, int carsOwned, string newCar, int premium)
        {
            // Owned cars follow LootCars order, so Take(carsOwned) owns the first n; for example 7
            // days with 1 owned owns CarCamaro and expects CarMosquito.
            foreach (string id in LootCars.Take(carsOwned))
            {
                DataModel.Inventory.AddItem(new CarBuyableItem { id = id, itemType = BuyableItemType.Car });
            }
            // Counted after the owned cars are added, so the count check is on the prize alone.
            int carsBefore = DataModel.Inventory.cars.Count;
            // The last login is stored as DateTime.ToString of now minus the days away, the form
            // the boot must read back.
            PlayerPrefs.SetString("lastlogined", DateTime.Now.AddDays(-daysAway).ToString());

            // Booting twice checks the prize is given once: the second boot sees the login the
            // first stored, so 6 days away still ends at 15 premium, not 30.
            Boot();
            Boot();

            Assert.Equal(premium, DataModel.PlayerInfo.PremiumGold);
            Assert.Equal(carsBefore + (newCar == null ? 0 : 1), DataModel.Inventory.cars.Count);
            if (newCar != null)
            {
                Assert.True(DataModel.Inventory.IsCarInInventory(newCar));
            }
        }
    }
}
