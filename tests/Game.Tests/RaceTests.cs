/*
 * Runs the race scene end to end in xUnit: recording the player's run as a ghost, the crash and
 * revive prompt, and the finish window. Each test rebuilds the pieces it needs on fresh objects,
 * using the GameTest helpers to add components, advance frames and wait on async work. ReviveScene
 * and Button build the revive prompt that three tests share. FinishGame ends a race the way
 * ReviveManager does, and SocialTests can reuse it. SignIn is internal for the same reason. Static
 * race state survives between tests, so the constructor resets it before each one.
 */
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
        /// <summary>
        /// xUnit builds a new instance for every test, so this resets the static race combos, race
        /// mode, active ghost recorder and challenge flag that an earlier test may have left
        /// behind.
        /// </summary>
        public RaceTests()
        {
            Race.raceCombos = new RaceCombos();
            Race.pickRaceMode = new PickRaceMode();
            GhostRecorder.activeRecorder = null;
            PVPGhostPreloader.isChallenge = false;
        }

        /// <summary>Signs Ann (fb7) in on Facebook, her friend Bob (fb8) known.</summary>
        internal static ISocialNetwork SignIn()
        {
            // The sign-in flow reports back through Loom, so it has to exist before Init runs.
            Add<Loom>();
            FB.ResetForHost();
            FB.AddUserForHost("7", "Ann", "Lee", "http://127.0.0.1:1/a.png");
            FB.AddUserForHost("8", "Bob", "Ray", "http://127.0.0.1:1/b.png");
            FB.SignInForHost("7", "8");
            ISocialNetwork social = SocialNetworkManager.CurrentSocial;
            social.Init();
            // Sign-in completes asynchronously, so the frames keep running until the current user
            // is known.
            RunUntil(() => social.GetOfflineMe != null);
            bool friends = false;
            // The friends request also answers through a callback, and the test waits for it so
            // that no request is still pending when the caller goes on.
            social.GetFriendsInGame(result => friends = true, true);
            RunUntil(() => friends);
            return social;
        }

        /// <summary>A race under way, its controller, the screen fade and the revive prompt.</summary>
        private static GamePlayManager ReviveScene(out reviveButtonTime video, out reviveButtonTime gold)
        {
            // The revive flow can open the finish window and the not-enough-money window, so both
            // are made available here.
            WindowsScene(WindowType.FinishGame, WindowType.NotEnoughMoneyOneButton);
            // The crash path fades the screen through FadeOutGUI, and it needs an overlay panel to
            // drive.
            Add<FadeOutGUI>().overlay = Add<UIPanel>();
            DataModel.RaceManager.StartRace();
            GamePlayManager game = Add<GamePlayManager>();
            ReviveManager revive = Add<ReviveManager>();
            revive.reviveFreeGO = Button(ReviveReason.Video, out video);
            revive.reviveGoldGO = Button(ReviveReason.Gold, out gold);
            revive.AbortRaceGO = Add<Showable>();
            // One frame lets the new components start before the caller crashes the car.
            Frames(1);
            return game;
        }

        /// <summary>
        /// Builds one revive button: a reviveButtonTime component with its reason and countdown
        /// slider, plus the Showable that ReviveManager toggles.
        /// </summary>
        private static Showable Button(ReviveReason reason, out reviveButtonTime button)
        {
            GameObject go = new GameObject(reason.ToString());
            // Unity delays Awake and OnEnable on an inactive object, so the reason and slider are
            // set before the component first runs.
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
            // Installs a red paint item on the start car, so the stored ghost can be checked for
            // its colour id.
            start.AddComponent<CarBuyableItemView>().item = new CarBuyableItem { id = Inventory.StartCarId, boughtItems = { new BoughtItem { id = "ColorRed", slot = (int)BuyableItemType.Color, installed = true } } };
            EngineHost.RegisterResource("Garage/Car/" + Inventory.StartCarId, start);
            ISocialNetwork social = SignIn();
            PVPGhostPreloader.tracksToPlay = new List<PVPData>();
            Add<GamePlayManager>();
            LocalPlayer player = Add<LocalPlayer>();
            player.motor = player.gameObject.AddComponent<PlayerCarMotor>();
            Add<PVPGhostManager>();
            // Moves the car 10 units along z on each of 11 frames, which gives the recorder a run
            // of changing positions to key.
            for (int i = 1; i <= 11; i++)
            {
                Frames(1);
                player.transform.position = new Vector3(0, 0, 10 * i);
            }

            DataModel.RaceManager.FinishRace();
            List<PVPData> stored = null;
            // Reads the ghosts stored for the signed-in user back from the server, which proves
            // that finishing the race saved the run.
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
            // The video button must start hidden, so it is captured before the crash.
            bool hidden = !video.gameObject.activeSelf;

            game.CarCrashed();
            bool offered = video.gameObject.activeSelf && gold.gameObject.activeSelf;
            // A click is sent as an OnClick message, the same way a UI click reaches the button's
            // handler.
            video.gameObject.SendMessage("OnClick");
            RaceState revived = DataModel.RaceManager.CurrentRace.Status;
            bool closed = !video.gameObject.activeSelf;
            // The second crash comes after the video was used, so the race ends instead of
            // offering the prompt again.
            game.CarCrashed();
            Frames(5);

            Assert.True(hidden && offered && closed);
            Assert.Equal(RaceState.Starting, revived);
            Assert.False(video.gameObject.activeSelf);
            Assert.Equal(WindowType.FinishGame, Shown());
            Assert.True(FadeOutGUI.instance.gameObject.activeSelf);
            // The finish window is shown fully opaque under an active fade.
            Assert.Equal(1f, Windows.GetLastWindow().GetComponent<UIPanel>().alpha);
        }

        [Fact]
        public void WhenThePromptsCountdownRunsOutEveryWindowClosesAndTheFinishShowsWithAFade()
        {
            GamePlayManager game = ReviveScene(out reviveButtonTime video, out reviveButtonTime gold);
            // Two not-enough-money windows are open when the car crashes, so the test can check
            // that the countdown clears them.
            Windows.Show(WindowType.NotEnoughMoneyOneButton);
            Windows.Show(WindowType.NotEnoughMoneyOneButton, true);
            game.CarCrashed();

            // These frames leave the prompt's countdown still running, so the prompt and the top
            // window are still up.
            Frames(29, 1);
            bool waiting = video.gameObject.activeSelf && Shown() == WindowType.NotEnoughMoneyOneButton;
            // Two more frames take the countdown past its end. After that only the finish window
            // was created, and both buttons are hidden.
            Frames(2, 1);

            Assert.True(waiting);
            Assert.False(video.gameObject.activeSelf || gold.gameObject.activeSelf);
            Assert.Equal(1, Windows.GetCountCreated());
            Assert.Equal(WindowType.FinishGame, Shown());
            Assert.True(FadeOutGUI.instance.gameObject.activeSelf);
            Assert.Equal(1f, Windows.GetLastWindow().GetComponent<UIPanel>().alpha);
        }

        /// <summary>
        /// With one gold short of the price the race stays Killed, the gold is untouched and the
        /// money window opens. With exactly the price the race restarts and the gold drops to 0.
        /// </summary>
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

        /// <summary>
        /// Ends the race with the stars as ReviveManager does: the finish window opens, its prefab holding
        /// the finish scene's parts (the result list, the stars and flag, the level bar, the challenge result).
        /// </summary>
        internal static Window FinishGame(int stars)
        {
            WindowsScene(WindowType.FinishGame);
            // The parts are attached to the loaded prefab itself, so the window the Windows
            // manager creates from it carries them.
            GameObject go = Resources.Load<GameObject>("Windows/FinishGame");
            GameObject results = EngineHost.NewPrefab("Results");
            results.transform.parent = go.transform;
            GameFinishScrollDelegate list = results.AddComponent<GameFinishScrollDelegate>();
            results.AddComponent<DynamicScrollView>().scrollDelegate = list;
            list.prefab = Fill(EngineHost.NewPrefab("Row").AddComponent<ScrollItemPropertyView>());
            list.restartGO = new GameObject("Restart");
            FinishWindowManager finish = Fill(go.AddComponent<FinishWindowManager>());
            finish.stars = new[] { Add<UISprite>(), Add<UISprite>(), Add<UISprite>() };
            finish.background = new GameObject("Background").transform;
            finish.soundSource = go.AddComponent<AudioSource>();
            finish.StarVfx = EngineHost.NewPrefab("StarVfx");
            finish.LevelUpVfx.SetActive(false);
            SuccessFinishVisual flag = Fill(go.AddComponent<SuccessFinishVisual>());
            flag.finishManager = finish;
            flag.flagCamera = flag.flagObject.AddComponent<Camera>();
            finish.LevelUpManager = Fill(go.AddComponent<LevelUpGUI>());
            finish.LevelUpManager.slider = Add<UISlider>();
            PVPChallengeFinishWindow challenge = Fill(go.AddComponent<PVPChallengeFinishWindow>());
            // The challenge result needs a view for each of the two players, built the same way
            // the social tests build them.
            challenge.meView = SocialTests.PlayerView();
            challenge.rivalView = SocialTests.PlayerView();
            challenge.ratingDeltas = new[] { Add<UILabel>() };
            Add<FinishCameraEnabler>().finishCamera = Add<Camera>();
            Add<FadeOutGUI>().overlay = Add<UIPanel>();
            Add<ReviveManager>();
            // ReviveManager reads the star count from RaceMode when it shows the finish window.
            RaceMode.Stars = stars;
            ReviveManager.Instance.HideAndShowFinishWindow(true);
            return Windows.GetLastWindow();
        }

        [Fact]
        public void TheFinishWindowListsTheRacePaysTheStarsOnceShowsThemOneASecondThenTheLevelUp()
        {
            DataModel.PlayerInfo.SetExpSilent(90);
            // A yellow race is picked, so the finish list has the rows this test counts.
            Race.pickRaceMode = new PickRaceMode { raceColor = RaceColor.Yellow };
            DataModel.RaceManager.StartRace();
            DataModel.RaceManager.CurrentRace.Distance = 2;
            DataModel.RaceManager.CurrentRace.nearMissCombos = 3;

            Window window = FinishGame(2);
            FinishWindowManager finish = window.GetComponent<FinishWindowManager>();
            GameFinishScrollDelegate list = window.GetComponentInChildren<GameFinishScrollDelegate>();
            // Stars appear one at a time, so after 15 frames only the first is lit and after 25
            // the second is too.
            Frames(15);
            string[] after15 = finish.stars.Select(s => s.spriteName).ToArray();
            Frames(10);
            // This label is read while the stars are still appearing, so the test can show the
            // level-up waits for them.
            string levelDuringTheStars = finish.LevelUpManager.label.text;
            // Updating the list again must not pay the rewards twice. The gold stays at distance 2
            // × 10 + combos 3 × 5 + stars 300 = 335.
            list.UpdateView();
            Frames(20);
            bool levelUpShown = finish.LevelUpVfx.activeSelf;
            // Pausing for one frame checks that the finish animation carries on after a pause.
            PauseManager.setPause(true);
            Frames(1);
            PauseManager.setPause(false);
            Frames(20);

            ScrollItemPropertyView[] rows = list.GetComponentsInChildren<ScrollItemPropertyView>();
            Assert.Equal(RaceState.Finished, DataModel.RaceManager.CurrentRace.Status);
            Assert.Equal(6, rows.Length);
            // The sixth row is the stars row, holding 2 stars and 300 gold.
            Assert.Equal(new[] { "StarsKey", "2", "300" }, new[] { rows[5].captionLabel.text, rows[5].valueLabel.text, rows[5].moneyLabel.text });
            Assert.Equal(2 * 10 + 3 * 5 + 300, DataModel.PlayerInfo.Gold);
            Assert.Equal(90 + 30, DataModel.PlayerInfo.Exp);
            Assert.False(list.restartGO.activeSelf);
            Assert.Equal(new[] { "Star", null, null }, after15);
            Assert.Equal(new[] { "Star", "Star", null }, finish.stars.Select(s => s.spriteName).ToArray());
            Assert.Equal("Level 1", levelDuringTheStars);
            Assert.True(levelUpShown);
            Assert.Equal(1, DataModel.PlayerInfo.PremiumGold);
            Assert.Equal("Level 2", finish.LevelUpManager.label.text);
            Assert.Equal(0.2f, finish.LevelUpManager.slider.value, 3);
        }

        /// <summary>The map pick and the mission manager each hold their own copy of the mission.</summary>
        [Theory]
        [InlineData(2, 0)]
        [InlineData(3, 1)]
        public void AStarMissionPaysItsRewardOnlyAtThreeStars(int stars, int paid)
        {
            // The local function returns a new instance on every call, so the two holders never
            // share one object.
            PickRaceMode Mission() => new PickRaceMode { starMission = true, goldForMission = 500, premiumGoldForMission = 5 };
            Add<MissionManager>().missions.Add(Mission());
            Race.pickRaceMode = Mission();
            DataModel.RaceManager.StartRace();

            Window window = FinishGame(stars);
            // One frame lets the finish window apply the mission result before the flag animation
            // starts.
            Frames(1);
            SuccessFinishVisual flag = window.GetComponent<SuccessFinishVisual>();
            int ends = 0;
            // The count shows that the flag animation reports its end once.
            flag.AnimationFinished += a => ends++;
            flag.StartAnimation();
            Frames(1);

            Assert.Equal(5, window.GetComponentsInChildren<ScrollItemPropertyView>().Length);
            // At 2 stars nothing is paid. At 3 stars the 500 gold and 5 premium gold are paid
            // once, and the mission counts as completed.
            Assert.Equal(500 * paid, DataModel.PlayerInfo.Gold);
            Assert.Equal(5 * paid, DataModel.PlayerInfo.PremiumGold);
            Assert.Equal(paid, MissionManager.Completed);
            Assert.Equal(1, ends);
            // Any analytics event that carries a mission field must record it as 1.
            Assert.All(UnityEngine.Cloud.Analytics.UnityAnalytics.Events.Where(e => e.Value.ContainsKey("mission")), e => Assert.Equal(1, e.Value["mission"]));
        }
    }
}
