using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Facebook;
using ObreDor;
using ObreDor.Ghosts;
using ObreDor.Social;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace Game.Tests
{
    /// <summary>The race scene: the ghost recording, the crash and revive, the finish screen.</summary>
    public class RaceTests : GameTest
    {
        public RaceTests()
        {
            Race.raceCombos = new RaceCombos();
            Race.pickRaceMode = new PickRaceMode();
            GhostRecorder.activeRecorder = null;
        }

        /// <summary>Signs Ann (fb7) in on Facebook, her friend Bob (fb8) known.</summary>
        internal static ISocialNetwork SignIn()
        {
            Add<Loom>();
            FB.ResetForHost();
            FB.AddUserForHost("7", "Ann", "Lee", "http://127.0.0.1:1/a.png");
            FB.AddUserForHost("8", "Bob", "Ray", "http://127.0.0.1:1/b.png");
            FB.SignInForHost("7", "8");
            ISocialNetwork social = SocialNetworkManager.CurrentSocial;
            social.Init();
            RunUntil(() => social.GetOfflineMe != null);
            bool friends = false;
            social.GetFriendsInGame(result => friends = true, true);
            RunUntil(() => friends);
            return social;
        }

        /// <summary>A race under way, its controller, the screen fade and the revive prompt.</summary>
        private static GamePlayManager ReviveScene(out reviveButtonTime video, out reviveButtonTime gold)
        {
            WindowsScene(WindowType.FinishGame, WindowType.NotEnoughMoneyOneButton);
            Add<FadeOutGUI>().overlay = Add<UIPanel>();
            DataModel.RaceManager.StartRace();
            GamePlayManager game = Add<GamePlayManager>();
            ReviveManager revive = Add<ReviveManager>();
            revive.reviveFreeGO = Button(ReviveReason.Video, out video);
            revive.reviveGoldGO = Button(ReviveReason.Gold, out gold);
            revive.AbortRaceGO = Add<Showable>();
            Frames(1);
            return game;
        }

        private static Showable Button(ReviveReason reason, out reviveButtonTime button)
        {
            GameObject go = new GameObject(reason.ToString());
            go.SetActive(false);
            button = go.AddComponent<reviveButtonTime>();
            button.reason = reason;
            button.slider = Add<UISlider>();
            go.SetActive(true);
            return go.AddComponent<Showable>();
        }

        [Fact]
        public void ThePlayersRunIsStoredWhenTheRaceEndsAndAGhostReplaysIt()
        {
            GameObject start = EngineHost.NewPrefab(Inventory.StartCarId);
            start.AddComponent<CarBuyableItemView>().item = new CarBuyableItem { id = Inventory.StartCarId, boughtItems = { new BoughtItem { id = "ColorRed", slot = (int)BuyableItemType.Color, installed = true } } };
            EngineHost.RegisterResource("Garage/Car/" + Inventory.StartCarId, start);
            ISocialNetwork social = SignIn();
            PVPGhostPreloader.tracksToPlay = new List<PVPData>();
            Add<GamePlayManager>();
            LocalPlayer player = Add<LocalPlayer>();
            player.motor = player.gameObject.AddComponent<PlayerCarMotor>();
            Add<PVPGhostManager>();
            for (int i = 1; i <= 11; i++)
            {
                Frames(1);
                player.transform.position = new Vector3(0, 0, 10 * i);
            }

            DataModel.RaceManager.FinishRace();
            List<PVPData> stored = null;
            ParseServer.GetUserGhosts(new[] { social.GetOfflineMe.Id }, ghosts => stored = ghosts);
            RunUntil(() => stored != null);
            GhostTrackPlayer ghost = Add<GhostTrackPlayer>();
            ghost.playerNameText = ghost.gameObject.AddComponent<TextMesh>();
            ghost.data = stored[0];
            ghost.Play("Ann");
            Frames(30);

            Assert.True(stored[0].finished);
            Assert.Equal("ColorRed", stored[0].colorId);
            Assert.Equal(1f, stored[0].finishTime, 2);
            Assert.True(stored[0].keys > 2);
            Assert.Equal(stored[0].frames.Last().position.z, ghost.transform.position.z, 1);
        }

        [Fact]
        public void ACrashOffersTheReviveAVideoRevivesAndOnceVideosAreUsedTheRaceEnds()
        {
            GamePlayManager game = ReviveScene(out reviveButtonTime video, out reviveButtonTime gold);
            bool hidden = !video.gameObject.activeSelf;

            game.CarCrashed();
            bool offered = video.gameObject.activeSelf && gold.gameObject.activeSelf;
            video.gameObject.SendMessage("OnClick");
            RaceState revived = DataModel.RaceManager.CurrentRace.Status;
            bool closed = !video.gameObject.activeSelf;
            game.CarCrashed();
            Frames(5);

            Assert.True(hidden && offered && closed);
            Assert.Equal(RaceState.Starting, revived);
            Assert.False(video.gameObject.activeSelf);
            Assert.Equal(WindowType.FinishGame, Shown());
            Assert.True(FadeOutGUI.instance.gameObject.activeSelf);
            Assert.Equal(1f, Windows.GetLastWindow().GetComponent<UIPanel>().alpha);
        }

        [Fact]
        public void WhenThePromptsCountdownRunsOutEveryWindowClosesAndTheFinishShowsWithAFade()
        {
            GamePlayManager game = ReviveScene(out reviveButtonTime video, out reviveButtonTime gold);
            Windows.Show(WindowType.NotEnoughMoneyOneButton);
            Windows.Show(WindowType.NotEnoughMoneyOneButton, true);
            game.CarCrashed();

            Frames(29, 1);
            bool waiting = video.gameObject.activeSelf && Shown() == WindowType.NotEnoughMoneyOneButton;
            Frames(2, 1);

            Assert.True(waiting);
            Assert.False(video.gameObject.activeSelf || gold.gameObject.activeSelf);
            Assert.Equal(1, Windows.GetCountCreated());
            Assert.Equal(WindowType.FinishGame, Shown());
            Assert.True(FadeOutGUI.instance.gameObject.activeSelf);
            Assert.Equal(1f, Windows.GetLastWindow().GetComponent<UIPanel>().alpha);
        }

        [Theory]
        [InlineData(Race.ReviveGoldPrice - 1, RaceState.Killed)]
        [InlineData(Race.ReviveGoldPrice, RaceState.Starting)]
        public void AGoldReviveChargesItsPriceOrShowsTheNotEnoughMoneyWindow(int money, RaceState state)
        {
            GamePlayManager game = ReviveScene(out reviveButtonTime video, out reviveButtonTime gold);
            DataModel.PlayerInfo.Gold = money;
            game.CarCrashed();

            gold.gameObject.SendMessage("OnClick");

            bool noGold = state == RaceState.Killed;
            Assert.Equal(state, DataModel.RaceManager.CurrentRace.Status);
            Assert.Equal(noGold ? WindowType.NotEnoughMoneyOneButton : (WindowType?)null, Shown());
            Assert.Equal(noGold ? money : 0, DataModel.PlayerInfo.Gold);
        }

        /// <summary>The finish window's result list.</summary>
        private static GameFinishScrollDelegate ResultList()
        {
            GameObject row = EngineHost.NewPrefab("Row");
            ScrollItemPropertyView view = row.AddComponent<ScrollItemPropertyView>();
            view.captionLabel = Label(row);
            view.valueLabel = Label(row);
            view.moneyLabel = Label(row);
            GameObject go = new GameObject("Results");
            go.SetActive(false);
            GameFinishScrollDelegate list = go.AddComponent<GameFinishScrollDelegate>();
            list.prefab = view;
            list.restartGO = new GameObject("Restart");
            go.SetActive(true);
            return list;
        }

        private static UILabel Label(GameObject parent)
        {
            UILabel label = Add<UILabel>();
            label.transform.parent = parent.transform;
            return label;
        }

        /// <summary>The finish window with its stars and flag.</summary>
        private static FinishWindowManager FinishWindow(out SuccessFinishVisual flag)
        {
            GameObject go = new GameObject("FinishGame");
            go.SetActive(false);
            FinishWindowManager finish = go.AddComponent<FinishWindowManager>();
            finish.stars = new[] { Add<UISprite>(), Add<UISprite>(), Add<UISprite>() };
            finish.background = new GameObject("Background").transform;
            finish.soundSource = go.AddComponent<AudioSource>();
            finish.StarVfx = EngineHost.NewPrefab("StarVfx");
            flag = go.AddComponent<SuccessFinishVisual>();
            flag.finishManager = finish;
            flag.flagObject = new GameObject("Flag");
            flag.flagCamera = flag.flagObject.AddComponent<Camera>();
            flag.title = Add<UILabel>();
            flag.starsRoot = new GameObject("Stars");
            Add<FinishCameraEnabler>().finishCamera = Add<Camera>();
            go.SetActive(true);
            return finish;
        }

        [Fact]
        public void TheFinishScreenListsTheRacePaysTheStarsOnceAndShowsThemOneASecond()
        {
            Race.pickRaceMode = new PickRaceMode { raceColor = RaceColor.Yellow };
            DataModel.RaceManager.StartRace();
            DataModel.RaceManager.CurrentRace.Distance = 2;
            DataModel.RaceManager.CurrentRace.nearMissCombos = 3;
            RaceMode.Stars = 2;
            FinishWindowManager finish = FinishWindow(out SuccessFinishVisual flag);

            GameFinishScrollDelegate list = ResultList();
            Frames(1);
            list.gameObject.SetActive(false);
            list.gameObject.SetActive(true);
            list.UpdateView();
            ScrollItemPropertyView stars = list.ObjectAtIndex(list.Count - 1).GetComponent<ScrollItemPropertyView>();
            flag.StartAnimation();
            Frames(15);
            string[] after15 = finish.stars.Select(s => s.spriteName).ToArray();
            Frames(10);

            Assert.Equal(RaceState.Finished, DataModel.RaceManager.CurrentRace.Status);
            Assert.Equal(6, list.Count);
            Assert.Equal(new[] { "StarsKey", "2", "300" }, new[] { stars.captionLabel.text, stars.valueLabel.text, stars.moneyLabel.text });
            Assert.Equal(2 * 10 + 3 * 5 + 300, DataModel.PlayerInfo.Gold);
            Assert.Equal(30, DataModel.PlayerInfo.Exp);
            Assert.False(list.restartGO.activeSelf);
            Assert.Equal(new[] { "Star", null, null }, after15);
            Assert.Equal(new[] { "Star", "Star", null }, finish.stars.Select(s => s.spriteName).ToArray());
        }

        [Fact]
        public void TheLevelBarShowsTheProgressAndALevelUpFillsItShowsThePremiumRewardAndFillsOn()
        {
            DataModel.PlayerInfo.SetExpSilent(250);
            GoldForLevelupAmount popup = Add<GoldForLevelupAmount>();
            popup.root = new GameObject("Popup");
            popup.goldLabel = Add<UILabel>();
            popup.premiumLabel = Add<UILabel>();
            GameObject go = new GameObject("FinishGame");
            go.SetActive(false);
            FinishWindowManager finish = go.AddComponent<FinishWindowManager>();
            LevelUpGUI bar = finish.LevelUpManager = go.AddComponent<LevelUpGUI>();
            bar.label = Add<UILabel>();
            bar.slider = Add<UISlider>();
            finish.LevelUpVfx = new GameObject("LevelUpVfx");
            finish.LevelUpVfx.SetActive(false);
            go.SetActive(true);
            string shown = bar.label.text;
            float progress = bar.slider.value;

            // Level 4 (300 to 400 XP) reached with 350.
            bar.SetLevel(4, 300, 350, 400, true, true);
            Frames(8);
            float filling = bar.slider.value;
            string before = bar.label.text;
            Frames(8);
            bool shownReward = finish.LevelUpVfx.activeSelf && popup.premiumLabel.text == "1";
            float restarted = bar.slider.value;
            Frames(16);

            Assert.Equal("Level 3", shown);
            Assert.Equal(0.5f, progress, 3);
            Assert.InRange(filling, 0.6f, 0.9f);
            Assert.Equal("Level 3", before);
            Assert.True(shownReward);
            Assert.InRange(restarted, 0f, 0.2f);
            Assert.Equal(1, DataModel.PlayerInfo.PremiumGold);
            Assert.Equal("Level 4", bar.label.text);
            Assert.Equal(0.5f, bar.slider.value, 3);
        }

        [Theory]
        [InlineData(2, 0)]
        [InlineData(3, 1)]
        public void AStarMissionPaysItsRewardOnlyAtThreeStars(int stars, int paid)
        {
            PickRaceMode mission = new PickRaceMode { starMission = true, goldForMission = 500, premiumGoldForMission = 5 };
            Add<MissionManager>().missions.Add(mission);
            Race.pickRaceMode = mission;
            DataModel.RaceManager.StartRace();
            RaceMode.Stars = stars;

            GameFinishScrollDelegate list = ResultList();
            Frames(1);

            Assert.Equal(5, list.Count);
            Assert.Equal(500 * paid, DataModel.PlayerInfo.Gold);
            Assert.Equal(5 * paid, DataModel.PlayerInfo.PremiumGold);
            Assert.Equal(paid, MissionManager.Completed);
        }
    }
}
