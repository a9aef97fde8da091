/*
 * Drives the daily login reward, its seven-day calendar, the map's mission picks, local reminder
 * scheduling and the challenge result window through scene objects built in code, then checks
 * gold, premium, labels, shown windows and analytics events. Rewards seeds the stored login day
 * and run length in PlayerPrefs, builds a fourteen-day reward table and registers the police car
 * prefab. DailyWindows loads the reward window prefab and fills its private fields by reflection.
 * Each test advances frames so that Start and Update run before it asserts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObreDor;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

namespace Game.Tests
{
    /// <summary>Daily rewards and the calendar, the mission map, local reminders, the challenge's result.</summary>
    public class RewardsTests : GameTest
    {
        /// <summary>
        /// Whole days since DateTime's epoch, the same unit LastLoginDay is written in, so Today -
        /// 1 means yesterday.
        /// </summary>
        private static readonly int Today = (int)(DateTime.Today.Ticks / TimeSpan.TicksPerDay);

        public RewardsTests()
        {
            // The flag is static, so it is cleared before every test instead of carrying over from
            // an earlier one.
            CalendarRewardWindow.isNewCar = false;
        }

        private static FieldInfo Field(string name)
        {
            // Only private instance fields are found; a misspelled name makes GetField return
            // null, and the SetValue or GetValue call on it then throws NullReferenceException.
            return typeof(DailyRewardWindow).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        /// <summary>Day n gives 100 n gold, each seventh also 10 premium and the police car; the last login lastLogin days ago.</summary>
        private static DailyRewards Rewards(int lastLogin, int combo)
        {
            // A negative lastLogin writes nothing and leaves whatever is stored: nothing for a
            // fresh player, or the login day and run already saved by an earlier start.
            if (lastLogin >= 0)
            {
                PlayerPrefs.SetInt("LastLoginDay", Today - lastLogin);
                PlayerPrefs.SetInt("LoginCombo", combo);
            }
            GameObject go = new GameObject("DailyRewards");
            // The object stays inactive while the fourteen entries are added, so Awake runs only
            // at SetActive(true), when the table is already full.
            go.SetActive(false);
            DailyRewards rewards = go.AddComponent<DailyRewards>();
            for (int day = 1; day <= 14; day++)
            {
                // Days 7 and 14 are police days; for example day 14 gives 1400 gold, 10 premium
                // and CarPolice.
                bool police = day % 7 == 0;
                rewards.dailyRewards.Add(new DailyRewardInfo { goldReward = 100 * day, premiumReward = police ? 10 : 0, itemReward = police ? "CarPolice" : null });
            }
            go.SetActive(true);
            // The police car prefab is registered under its garage resource path so the police-day
            // reward can load it.
            GameObject car = EngineHost.NewPrefab("CarPolice");
            car.AddComponent<CarBuyableItemView>().item = new CarBuyableItem { id = "CarPolice" };
            EngineHost.RegisterResource("Garage/Car/CarPolice", car);
            return rewards;
        }

        /// <summary>The daily reward window's prefab and a seven-day calendar, started in the next frame.</summary>
        private static DailyRewardWindow DailyWindows(out CalendarRewardWindow calendar)
        {
            WindowsScene(WindowType.DailyRewardWindow);
            DailyRewardWindow window = Resources.Load<GameObject>("Windows/DailyRewardWindow").AddComponent<DailyRewardWindow>();
            foreach (string label in new[] { "goldLabel", "premiumGoldLabel" })
            {
                Field(label).SetValue(window, Add<UILabel>());
            }
            Field("policeTexture").SetValue(window, Add<UISprite>());
            Field("premiumGameObject").SetValue(window, new GameObject("Premium"));
            // Sprite names for the police texture; on day 14 the police-day test expects the
            // second one.
            Field("textures").SetValue(window, new[] { "police1", "police2" });
            calendar = Add<CalendarRewardWindow>();
            // One view per calendar day, each with the child objects the calendar switches.
            calendar.views = Enumerable.Range(0, 7).Select(i => new CalendarRewardView
            {
                achieved = new GameObject("Achieved"),
                label = Add<UILabel>(),
                policeView = new GameObject("Police"),
                textureGold = new GameObject("Gold"),
                premiumReward = Add<UILabel>()
            }).ToArray();
            // Day seven's gold texture starts hidden so the police-day test can see whether the
            // calendar turns it back on.
            calendar.views[6].textureGold.SetActive(false);
            return window;
        }

        [Fact]
        public void TheDailyRewardPaysTodaysGoldAndTheCalendarMarksTheDaysInARow()
        {
            // Last login yesterday with a two-day run, so today is day 3: 300 gold, and calendar
            // days 1 to 3 marked achieved.
            Rewards(1, 2);
            DailyRewardWindow window = DailyWindows(out CalendarRewardWindow calendar);

            Frames(2);
            // The reward window is closed before the restart, so any window found afterwards would
            // be a newly shown one.
            Windows.GetLastWindow().Hide(0);
            // Started again the same day.
            Rewards(-1, 0);
            // The stored login day is now today, so this second start must show no window and pay
            // nothing more, leaving gold at 300.
            Frames(2);

            Assert.Null(Shown());
            Assert.Equal(300, DataModel.PlayerInfo.Gold);
            Assert.Equal("300", ((UILabel)Field("goldLabel").GetValue(window)).text);
            Assert.False(((UISprite)Field("policeTexture").GetValue(window)).gameObject.activeSelf);
            Assert.Equal(new[] { true, true, true, false, false, false, false }, calendar.views.Select(v => v.achieved.activeSelf).ToArray());
            // Day seven's label shows that day's gold, 100 × 7.
            Assert.Equal("700", calendar.views[6].label.text);
        }

        [Theory]
        [InlineData(-1, 0, 1)]
        [InlineData(0, 3, 3)]
        [InlineData(1, 3, 4)]
        [InlineData(2, 3, 1)]
        public void LoginsInARowCountOncePerDayAndStartAgainAfterAMissedDay(int lastLogin, int combo, int expected)
        {
            // No stored login starts a run of 1; a login earlier today keeps 3; yesterday extends
            // 3 to 4; two days ago resets the run to 1.
            Assert.Equal(expected, Rewards(lastLogin, combo).LoginComboCount);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ThePoliceDayGivesThePoliceCarOrToItsOwnerPremium(bool owned)
        {
            if (owned)
            {
                DataModel.Inventory.AddItem(new CarBuyableItem { id = "CarPolice" });
            }
            // Yesterday's login with a 13-day run makes today day 14, a police day paying 1400
            // gold.
            Rewards(1, 13);
            DailyRewardWindow window = DailyWindows(out CalendarRewardWindow calendar);

            Frames(2);

            UISprite police = (UISprite)Field("policeTexture").GetValue(window);
            Assert.Equal(1400, DataModel.PlayerInfo.Gold);
            Assert.True(DataModel.Inventory.IsCarInInventory("CarPolice"));
            // Without the car, the police texture shows the second sprite; an owner sees no police
            // texture, gets the 10 premium instead and a visible gold texture on day seven, and
            // only the new car sends one CopCar event.
            Assert.Equal(owned ? null : "police2", police.gameObject.activeSelf ? police.spriteName : null);
            Assert.Equal(owned ? 10 : 0, DataModel.PlayerInfo.PremiumGold);
            Assert.Equal(owned, calendar.views[6].textureGold.activeSelf);
            Assert.Equal(owned ? 0 : 1, UnityAnalytics.Events.Count(e => e.Key == "CopCar"));
        }

        /// <summary>A map pick whose sprite and description clips last a second.</summary>
        private static T MapPick<T>(PickRaceMode mode) where T : MapPickElement
        {
            GameObject go = new GameObject("Pick");
            // Inactive until its fields are set, so Awake and Start see the sprite and widget.
            go.SetActive(false);
            T pick = go.AddComponent<T>();
            pick.pickRaceMode = mode;
            pick.meSprite = Add<UISprite>();
            pick.ContainerWidget = Add<UIWidget>();
            // One-second clips under the names the test reads back, so the description clip's play
            // time can be checked.
            pick.meSprite.gameObject.AddComponent<Animation>().AddClip("pickUp", 1);
            pick.ContainerWidget.gameObject.AddComponent<Animation>().AddClip("pickDescDown", 1);
            go.SetActive(true);
            return pick;
        }

        [Fact]
        public void APickAppearsStoresItsMissionOpensItsWindowAndFreesItsPointButAnUnmetPrerequisiteShowsTheError()
        {
            WindowsScene(WindowType.SelectMissionWindow, WindowType.OkWindow);
            PickRaceMode mode = new PickRaceMode();
            MapPickElement pick = MapPick<MapPickElement>(mode);
            pick.point = new GameObject("Point").transform;
            // The point is marked used so that deReregisterPoint can be seen to free it.
            PickGenerator.used.Add(pick.point);
            Frames(1);
            // Read after one frame: the test expects a pick to start fully transparent.
            float before = pick.meSprite.alpha;

            pick.Appear(false);
            pick.gameObject.SendMessage("OnClick");
            WindowType? shown = Shown();
            pick.deReregisterPoint();
            // A mission pick whose prerequisite needs level 2; clicking it is expected to show the
            // OkWindow error in place of the mission window.
            MapPick<MapPickElementMission>(new PickRaceMode { prerequisite = new MissionPrerequsite { level = 2 } }).gameObject.SendMessage("OnClick");

            Assert.Equal(0f, before);
            Assert.Equal(0.95f, pick.ContainerWidget.animation["pickDescDown"].time, 3);
            Assert.Equal(WindowType.SelectMissionWindow, shown);
            Assert.DoesNotContain(pick.point, PickGenerator.used);
            Assert.Same(mode, Race.pickRaceMode);
            Assert.Equal(WindowType.OkWindow, Shown());
        }

        [Theory]
        [InlineData(FuelManager.MaxFuel, 0)]
        [InlineData(99.5f, 0)]
        [InlineData(50f, 1800)]
        public void RemindersComeAfterOneThreeAndSevenDaysAndWhenTheTankIsFull(float fuel, int fullIn)
        {
            DataModel.FuelManager.Fuel = fuel;

            // Scheduling twice must not duplicate reminders: the expected list holds each key
            // once.
            LocalPushProvider.SchedulePushes();
            LocalPushProvider.SchedulePushes();

            // 86400, 259200 and 604800 seconds are one, three and seven days.
            var expected = new[] { ("PushRewardKey", 86400), ("PushReward3Key", 259200), ("PushReward7Key", 604800) }.ToList();
            if (fullIn > 0)
            {
                // Only the half tank (50) expects the fuel-full reminder, placed first and due in
                // 1800 s; a full tank or 99.5 schedules none.
                expected.Insert(0, ("FuelFullKey FuelPushText", fullIn));
            }
            Assert.Equal(expected, LocalPushesCenter.Scheduled.Select(n => (n.Key, n.Value)).ToList());
        }

        /// <summary>
        /// Cases: crashing while the rival finished loses 20; neither finishing changes nothing; a
        /// 60 s tie changes nothing; 50 s against 60 s wins 20; 70 s against 60 s loses 20; a 1400
        /// player beating a 1000 rival wins but gains 0.
        /// </summary>
        [Theory]
        [InlineData(true, 0f, true, 60f, 1000, 1000, false, -20)]
        [InlineData(true, 0f, false, 99999f, 1000, 1000, false, 0)]
        [InlineData(false, 60f, true, 60f, 1000, 1000, false, 0)]
        [InlineData(false, 50f, true, 60f, 1000, 1000, true, 20)]
        [InlineData(false, 70f, true, 60f, 1000, 1000, false, -20)]
        [InlineData(false, 50f, true, 60f, 1400, 1000, true, 0)]
        public void TheChallengeResultGivesTheRatingChangeAndTheLabels(bool crashed, float time, bool rivalFinished, float rivalTime, int mine, int theirs, bool won, int delta)
        {
            RaceTests.SignIn();
            PVPGhostPreloader.myRating = mine;
            PVPGhostPreloader.otherRating = theirs;
            PVPGhostPreloader.retriesCount = 3;
            PVPGhostPreloader.isChallenge = true;
            // The rival's run; the player's run below uses finished = false for a crash.
            PVPGhostPreloader.tracksToPlay = new List<PVPData> { new PVPData { userId = "fb8", finished = rivalFinished, finishTime = rivalTime } };
            GhostRecorder.activeRecorder = Add<GhostRecorder>();
            GhostRecorder.activeRecorder.data = new PVPData { finished = !crashed, finishTime = time };
            DataModel.RaceManager.StartRace();

            PVPChallengeFinishWindow window = RaceTests.FinishGame(0).GetComponent<PVPChallengeFinishWindow>();
            Frames(1);

            // For the 20-point win: delta label "20", own rating 1000 + 20 = 1020, rival 1000 - 20
            // = 980, and retries drop from 3 to 2.
            Assert.Equal(new object[] { won, !won, Math.Abs(delta).ToString(), (mine + delta).ToString(), (theirs - delta).ToString(), 2 },
                new object[] { window.winGO.activeSelf, window.loseGO.activeSelf, window.ratingDeltas[0].text, window.myRating.text, window.otherRating.text, PVPGhostPreloader.retriesCount });
            // A crash shows CRASH in place of a formatted time, on either side.
            Assert.Equal(crashed ? "CRASH" : time.FormatFloatToTime(), window.myTimeLabel.text);
            Assert.Equal(rivalFinished ? rivalTime.FormatFloatToTime() : "CRASH", window.rivalTimeLabel.text);
        }
    }
}
