using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using GoogleMobileAds.Api;
using ObreDor;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Cloud.Analytics;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's services as its scenes join them: analytics, the in-app store, ads and videos,
    /// the garage entry prompts, the app buttons and the configuration.
    /// </summary>
    public class ServicesTests : GameTest
    {
        /// <summary>
        /// True only when the key reached both recorders; either one alone is not enough.
        /// </summary>
        private static bool Reported(string key)
        {
            return UnityAnalytics.Events.Any(e => e.Key == key) && AppMetrica.Events.Any(e => e.Key == key);
        }

        [Fact]
        public void AReportButtonSendsItsEventToBothServices()
        {
            GameAnalyticsReportButton button = Add<GameAnalyticsReportButton>();
            button.reportKey = "opened shop";

            button.gameObject.SendMessage("OnClick");

            Assert.True(Reported("opened shop"));
            // A button report carries no parameters, so its single AppMetrica event has a null
            // payload.
            Assert.Null(AppMetrica.Events.Single().Value);
        }

        [Fact]
        public void AppMetricaGetsObscuredValuesUnwrappedAndCountsReachTheActionCounters()
        {
            // Obscured values must arrive in AppMetrica's hashtable as plain int and float.
            GameAnalyticsEvents.Report("Level", new Dictionary<string, object> { { "level", (ObscuredInt)7 }, { "bonus", (ObscuredFloat)1.5f } });
            // Distances add up in the action counter: 120 + 80 = 200.
            GameAnalyticsEvents.ReportDistance(120);
            GameAnalyticsEvents.ReportDistance(80);

            Hashtable sent = AppMetrica.Events.Single().Value;
            Assert.IsType<int>(sent["level"]);
            Assert.Equal(7, (int)sent["level"]);
            Assert.Equal(1.5f, (float)sent["bonus"]);
            Assert.Equal(200, DataModel.ActionsManager.Count(UserActionCategory.Distance));
        }

        /// <summary>A store item that gives gold or premium, and the store button selling it.</summary>
        private static PurchasableItem StoreItem(string id, PurchaseType type, PriceType currency, decimal amount)
        {
            // Fixed price strings, so the button's price label can be compared exactly.
            PurchasableItem item = new PurchasableItem { Id = id, PurchaseType = type, localizedPriceString = "$0.99", priceInLocalCurrency = 0.99m, isoCurrencySymbol = "USD" };
            Unibiller.Items.Add(item);
            // The currency id is the PriceType's name; the mapping credits amount of it for each
            // purchase of id.
            VirtualCurrency virtualCurrency = new VirtualCurrency { currencyId = currency.ToString() };
            virtualCurrency.mappings[id] = amount;
            Unibiller.Currencies.Add(virtualCurrency);
            return item;
        }

        private static CoinsBuyButton StoreButton(string key, PriceType currency)
        {
            CoinsBuyButton button = Add<CoinsBuyButton>();
            // The button needs a collider so an owned item can disable it.
            button.gameObject.AddComponent<Collider>();
            button.key = key;
            button.priceType = currency;
            button.costLabel = Add<UILabel>();
            button.gameCostLabel = Add<UILabel>();
            // One frame runs Start, which fills the labels.
            Frames(1);
            return button;
        }

        [Fact]
        public void TheStoreButtonShowsPricesAndBuyingAsksTheStoreWhichAnswersUnpaid()
        {
            PurchasableItem item = StoreItem("coins_small", PurchaseType.Consumable, PriceType.gold, 5000);
            CoinsBuyButton button = StoreButton("coins_small", PriceType.gold);

            button.gameObject.SendMessage("OnClick");
            Add<ButtonRestorePurchases>().gameObject.SendMessage("OnClick");
            // Nothing completes the purchase, so the store reports no purchases, gold stays 0 and
            // PaidOnce stays false.
            Frames(5);

            Assert.Equal("$0.99", button.costLabel.text);
            Assert.Equal("5000", button.gameCostLabel.text);
            Assert.Equal(new[] { "coins_small" }, Unibiller.PurchaseRequests);
            Assert.Equal(1, Unibiller.RestoreRequests);
            Assert.True(Reported("try to buy in-app"));
            Assert.Equal(0, Unibiller.GetPurchaseCount(item));
            Assert.Equal(0, DataModel.PlayerInfo.Gold);
            Assert.False(DataModel.PlayerInfo.PaidOnce);
        }

        [Fact]
        public void APurchaseTheStoreCompletesCreditsItsCurrencyAndMarksThePlayerPaid()
        {
            PurchasableItem item = StoreItem("premium_pack", PurchaseType.Consumable, PriceType.premium, 50);
            StoreButton("premium_pack", PriceType.premium).gameObject.SendMessage("OnClick");

            // Simulates the store's success answer: 50 premium, no gold, PaidOnce set and one
            // transaction recorded.
            Unibiller.CompletePurchase(item);

            Assert.Equal(50, DataModel.PlayerInfo.PremiumGold);
            Assert.Equal(0, DataModel.PlayerInfo.Gold);
            Assert.True(DataModel.PlayerInfo.PaidOnce);
            Assert.True(Reported("bought in-app"));
            Assert.Single(UnityAnalytics.Transactions);
        }

        [Fact]
        public void AnOwnedNonConsumableShowsOwnedAndCannotBeBoughtAgain()
        {
            // Owned before the button exists, so the button's Start already sees it.
            Unibiller.CompletePurchase(StoreItem("vip", PurchaseType.NonConsumable, PriceType.other, 0));

            CoinsBuyButton button = StoreButton("vip", PriceType.other);

            Assert.Equal("OwnedKey", button.costLabel.text);
            // A disabled collider stops further clicks.
            Assert.False(button.collider.enabled);
        }

        [Theory]
        [InlineData(ShowResult.Finished, 500)]
        [InlineData(ShowResult.Skipped, 0)]
        [InlineData(ShowResult.Failed, 0)]
        public void FreeCashComesOnlyAfterAFinishedVideo(ShowResult result, int gold)
        {
            // The result the video returns; only Finished gives 500 gold and the report.
            Advertisement.Result = result;
            ButtonFreeStuff button = Add<ButtonFreeStuff>();
            Frames(1);

            button.gameObject.SendMessage("OnClick");

            Assert.Equal(1, Advertisement.ShowCount);
            Assert.Equal(gold, DataModel.PlayerInfo.Gold);
            Assert.Equal(gold > 0, Reported("show video for free cash"));
        }

        [Fact]
        public void TheFreeCashButtonHidesWhenNoVideoIsReady()
        {
            Advertisement.Ready = false;
            ButtonFreeStuff button = Add<ButtonFreeStuff>();
            Frames(1);

            Assert.False(button.gameObject.activeSelf);
        }

        [Fact]
        public void AFullScreenAdShowsAgainOnceTheShownOneIsClosed()
        {
            Add<InterstitialAdsManager>().admobKey = "admob";
            Frames(1);

            FullScreenAds.Show();
            // Closing the shown ad lets the next Show use a new ad object.
            InterstitialAd.Shown.Single().Close();
            FullScreenAds.Show();

            Assert.Equal(2, InterstitialAd.Shown.Count);
            Assert.NotSame(InterstitialAd.Shown[0], InterstitialAd.Shown[1]);
        }

        /// <summary>
        /// Each garage entry shows a full-screen ad; the name prompt comes after 3 races to a player
        /// signed out with the default name, the starter pack on the second entry of the first day.
        /// </summary>
        [Theory]
        [InlineData(1, 3, "Player", WindowType.PlayerNameWindow)]
        [InlineData(1, 3, "Ace", null)]
        [InlineData(1, 2, "Player", null)]
        [InlineData(2, 0, "Player", WindowType.StartBoostVideoAdWindow)]
        public void GarageEntryShowsAnAdAndItsPrompts(int entry, int races, string name, WindowType? shown)
        {
            // Cases: first entry after three races with the default name shows the name prompt;
            // another name or only two races shows nothing; a second entry with no races shows
            // StartBoostVideoAdWindow.
            WindowsScene(WindowType.PlayerNameWindow, WindowType.StartBoostVideoAdWindow);
            Add<InterstitialAdsManager>();
            InputChangeName input = Add<InputChangeName>();
            input.input = input.gameObject.AddComponent<UIInput>();
            Frames(1);
            // The private static garage counter is set to entry - 1, so the ChangePlayerName added
            // below counts as that entry.
            typeof(ChangePlayerName).GetField("garageCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, entry - 1);
            // Both race counters start at zero; each start and finish below adds one, and the test
            // expects VipWindowController to count all races.
            ChangePlayerName.racesCount = VipWindowController.racesCount = 0;
            for (int i = 0; i < races; i++)
            {
                DataModel.RaceManager.StartRace();
                DataModel.RaceManager.FinishRace();
            }
            // The player's name takes the submitted value, while the input field is expected to
            // read Player in every case.
            input.SubmitFinished(name);

            Add<ChangePlayerName>();
            Frames(1);

            Assert.Single(InterstitialAd.Shown);
            Assert.Equal(shown, Windows.GetLastWindow()?.GetWindowType());
            Assert.Equal("Player", input.input.value);
            Assert.Equal(name, DataModel.PlayerInfo.PlayerName);
            Assert.Equal(races, VipWindowController.racesCount);
        }

        /// <summary>On Android, players of the partner app get 100 premium with a reward window, once.</summary>
        [Theory]
        [InlineData(true, 100)]
        [InlineData(false, 0)]
        public void PlayersOfThePartnerAppGetPremiumOnce(bool installed, int premium)
        {
            WindowsScene(WindowType.RewardWindow);
            if (installed)
            {
                // The partner package is listed as installed only in the installed case.
                BundleUtilities.InstalledApps.Add("me.draralor.trafficnation");
            }

            Add<CheckAndGiveMoney>();
            // Two checkers, so the test sees that the 100 premium and the reward window come once,
            // not twice.
            Add<CheckAndGiveMoney>();
            Frames(1);

            Assert.Equal(premium, DataModel.PlayerInfo.PremiumGold);
            Assert.Equal(installed, DataModel.PlayerInfo.gaveMoney);
            Assert.Equal(installed ? 1 : 0, Windows.GetCountCreated());
        }

        [Fact]
        public void TheRateButtonOpensTheStorePageAndTheMailButtonAMailToSupport()
        {
            Add<ButtonRate>().gameObject.SendMessage("OnClick");
            // Captured before the mail button overwrites LastOpenedURL.
            string rate = Application.LastOpenedURL;
            Add<SendMailButton>().gameObject.SendMessage("OnClick");

            Assert.Equal("market://details?id=" + BundleUtilities.BundleIdentifier, rate);
            Assert.StartsWith("mailto:support@studio.example?subject=", Application.LastOpenedURL);
            Assert.True(Reported("mail"));
        }

        /// <summary>The configuration of this bundle, with the entry of the running platform.</summary>
        [Theory]
        [InlineData(RuntimePlatform.Android, "android-ad")]
        [InlineData(RuntimePlatform.IPhonePlayer, "ios-ad")]
        [InlineData(RuntimePlatform.WP8Player, null)]
        public void TheConfigurationFollowsTheBundleAndPlatform(RuntimePlatform platform, string admobId)
        {
            Configurator configurator = Add<Configurator>();
            // A non-matching bundle comes first, so the lookup must select by bundle identifier.
            configurator.configurations = new List<Configuration>
            {
                new Configuration { bundleID = "other.app" },
                new Configuration
                {
                    bundleID = BundleUtilities.BundleIdentifier,
                    platformConfigs = new List<PlatformConfiguration>
                    {
                        new PlatformConfiguration { platform = RuntimePlatform.Android, admobId = "android-ad" },
                        new PlatformConfiguration { platform = RuntimePlatform.IPhonePlayer, admobId = "ios-ad" }
                    }
                }
            };
            // WP8 has no entry; the test expects a configuration for it whose ad id is null.
            Application.platform = platform;

            PlatformConfiguration config = configurator.PlatformConfiguration;

            Assert.Equal(platform, config.platform);
            Assert.Equal(admobId, config.admobId);
            // A second read returns the same instance, so the result is kept after the first
            // lookup.
            Assert.Same(config, configurator.PlatformConfiguration);
        }
    }
}
