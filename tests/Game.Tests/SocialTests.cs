using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using com.playGenesis.VkUnityPlugin;
using Facebook;
using ObreDor;
using ObreDor.Social;
using Parse;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Social login and leaderboards as the boot scene joins them (the network manager, the
    /// leaderboards with their Parse server, Loom), the friends' ghost menu and the one-to-one
    /// challenge. Facebook knows Ann (1, the player), Bob (2) and Cid (3); VK knows Vera (7).
    /// </summary>
    public class SocialTests : GameTest
    {
        /// <summary>
        /// Rating colours given to the challenge menu and compared with its labels.
        /// </summary>
        private static readonly Color Win = new Color(0, 1, 0, 1), Lose = new Color(1, 0, 0, 1);
        /// <summary>
        /// Set by Boot; tests that read it must boot first.
        /// </summary>
        private ServerLeaderboards leaderboards;

        public SocialTests()
        {
            // Fake users with avatar URLs built from the GAME_SERVER_URL environment variable.
            FB.AddUserForHost("1", "Ann", "Lee", Avatar("1"));
            FB.AddUserForHost("2", "Bob", "Ray", Avatar("2"));
            FB.AddUserForHost("3", "Cid", "Moe", Avatar("3"));
            VkApi.AddUserForHost("7", "Vera", "Popova", Avatar("7"));
            // Loom delivers callbacks from worker threads to the main thread while frames run.
            Add<Loom>();
        }

        private static string Avatar(string id)
        {
            return Environment.GetEnvironmentVariable("GAME_SERVER_URL") + "/avatar" + id;
        }

        private static ISocialNetwork Social
        {
            get { return SocialNetworkManager.CurrentSocial; }
        }

        /// <summary>The boot scene: leaderboards, then the manager that signs in on Start.</summary>
        private void Boot()
        {
            // The leaderboards exist before the manager, whose initOnStart sign-in then runs
            // during the single frame.
            Add<GameSingleton>();
            leaderboards = Add<ServerLeaderboards>();
            leaderboards.parseServer = leaderboards.gameObject.AddComponent<ParseServer>();
            Add<SocialNetworkManager>().initOnStart = true;
            Frames(1);
        }

        private void SignInFb(params string[] friends)
        {
            // Signs in Facebook user 1, with the given ids as friends.
            FB.SignInForHost("1", friends);
            Boot();
            RunUntil(() => leaderboards.Logined);
        }

        private static void Cloud(string function, params object[] pairs)
        {
            var p = new Dictionary<string, object>();
            // Arguments alternate name and value; an odd count throws IndexOutOfRangeException at
            // pairs[i + 1].
            for (int i = 0; i < pairs.Length; i += 2)
                p[(string)pairs[i]] = pairs[i + 1];
            // Blocks until the cloud function finishes, so seeded rows exist before sign-in.
            ParseCloud.CallFunctionAsync<object>(function, p).Wait();
        }

        /// <summary>A new T whose tab, button and label fields hold new objects; the shown ones start hidden.</summary>
        private static T Menu<T>() where T : Component
        {
            T menu = Add<T>();
            // Only public instance fields are filled; each new object or label is named after its
            // field.
            foreach (System.Reflection.FieldInfo field in typeof(T).GetFields())
            {
                if (field.FieldType == typeof(GameObject))
                    field.SetValue(menu, new GameObject(field.Name));
                else if (field.FieldType == typeof(UILabel))
                    field.SetValue(menu, Add<UILabel>(field.Name));
            }
            // These three must be public GameObject fields of T, or the lookup returns null and
            // the cast or SetActive throws.
            foreach (string shown in new[] { "MainViewTab", "JoinTab", "StartButton" })
                ((GameObject)typeof(T).GetField(shown).GetValue(menu)).SetActive(false);
            return menu;
        }

        private static T Child<T>(GameObject parent) where T : Component
        {
            T child = new GameObject(typeof(T).Name).AddComponent<T>();
            child.transform.parent = parent.transform;
            return child;
        }

        [Fact]
        public void TheNetworkDefaultsToFacebookAndASwitchToVKIsAnnouncedAndKept()
        {
            int changes = 0;
            SocialNetworkManager.SocialNetworkChanged += () => changes++;
            Assert.Equal("fb", Social.name);

            SocialNetworkManager.ChooseSocialNetwork(SocialNetworkEnum.VK);

            Assert.Equal("vk", Social.name);
            Assert.Equal(1, changes);
            // The choice is kept in PlayerPrefs under the enum name.
            Assert.Equal("VK", PlayerPrefs.GetString("default_social_network"));
        }

        [Fact]
        public void ALoginSavesThePlayersRowAndGivesTheFirstLoginGoldAndTheInvitePrize()
        {
            WindowsScene(WindowType.RewardWindow);
            // 2000 gold plus the 15000 first-login gold gives the expected 17000; the invite prize
            // of 50 premium is set for fb1.
            DataModel.PlayerInfo.Gold = 2000;
            DataModel.PlayerInfo.maxResultTrack1 = 420;
            CloudServer.InvitePrizes["fb1"] = 50;

            SignInFb();
            RunUntil(() => DataModel.PlayerInfo.PremiumGold == 50);

            Assert.Equal("fb1", Social.GetOfflineMe.Id);
            Assert.Equal(17000, DataModel.PlayerInfo.Gold);
            Assert.Equal(WindowType.RewardWindow, Windows.GetLastWindow().GetWindowType());
            List<ParseObject> rows = null;
            // Reads the player's stored row back from the server to see what the login saved.
            leaderboards.parseServer.GetUsers(new[] { "fb1" }, "maxResultTrack1", found => rows = found);
            RunUntil(() => rows != null);
            Assert.Equal("Ann", rows.Single()["displayName"]);
            // Convert.ToInt64 accepts whichever numeric type the stored row returns.
            Assert.Equal(420L, Convert.ToInt64(rows.Single()["maxResultTrack1"]));
        }

        [Fact]
        public void TheFirstLoginGoldIsGivenOnceAndASwitchedNetworkLogsInAgain()
        {
            SignInFb();
            int gold = DataModel.PlayerInfo.Gold;
            // A first login from zero gold gives 15000.
            Assert.Equal(15000, gold);
            VkApi.SignInForHost("7");

            SocialNetworkManager.ChooseSocialNetwork(SocialNetworkEnum.VK);
            // Switching networks logs the leaderboards out; Init signs in to VK, and the test then
            // waits for the new login.
            Assert.False(leaderboards.Logined);
            Social.Init();
            RunUntil(() => leaderboards.Logined);

            // The row id joins the network prefix and the user id.
            Assert.Equal("vk7", leaderboards.meUser.userId);
            Assert.Equal(gold, DataModel.PlayerInfo.Gold);
        }

        [Fact]
        public void FriendsTopsRankThePlayerAmongFriendsWhoPlay()
        {
            // Seeded scores 900 and 100 around the player's 500 give the descending order fb2,
            // fb1, fb3.
            Cloud("updateUser", "userId", "fb2", "displayName", "Bob", "maxResultTrack1", 900);
            Cloud("updateUser", "userId", "fb3", "displayName", "Cid", "maxResultTrack1", 100);
            DataModel.PlayerInfo.maxResultTrack1 = 500;
            SignInFb("2", "3");
            List<LeaderboardUser> tops = null;

            leaderboards.GetFriendTops(result => tops = result.value);
            RunUntil(() => tops != null);

            Assert.Equal(new[] { "fb2", "fb1", "fb3" }, tops.Select(u => u.userId));
            Assert.Equal(new[] { false, true, false }, tops.Select(u => u.IsMe()));
        }

        [Fact]
        public void TheWeeklyResultIsSavedAndThePrizeGivesThePlaceAmongFriends()
        {
            // Weekly results 700 and 300 around the player's 500 put the player second; numbers
            // come back as long.
            Cloud("updateWeeklyResult", "userId", "fb2", "result", 700);
            Cloud("updateWeeklyResult", "userId", "fb3", "result", 300);
            SignInFb("2", "3");
            Dictionary<string, object> prize = null;

            Assert.True(Answer<bool>(saved => leaderboards.UpdateWeeklyResult(500, saved)));
            leaderboards.GetWeeklyPrize(result => prize = result.value);
            RunUntil(() => prize != null);

            Assert.Equal(500L, prize["result"]);
            Assert.Equal(2L, prize["place"]);
        }

        [Fact]
        public void WithoutALoginTheWeeklyPrizeAnswersNotConnected()
        {
            Boot();
            Result<Dictionary<string, object>> prize = null;

            // Checked without waiting: the not-connected answer is expected from within the call.
            leaderboards.GetWeeklyPrize(result => prize = result);

            Assert.False(leaderboards.Logined);
            Assert.Equal("not connected", prize.error);
        }

        [Theory]
        [InlineData(23, true)]
        [InlineData(25, false)]
        public void AnInviteCountsForADay(int hoursAgo, bool invited)
        {
            SignInFb("2");
            SocialPlayer bob = null;
            // Friend 2 is the only friend signed in with, so Single finds exactly that player.
            Social.GetFriendsInGame(result => bob = result.value.Single(), false);
            bool? sent = null;

            bob.Invite("Race me!", ok => sent = ok);
            Assert.True(sent);
            Assert.True(bob.IsInvited);
            // Backdates the stored invite time; 23 hours ago still counts as invited, 25 hours ago
            // does not.
            ObscuredPrefs.SetString("invite_friend" + bob.Id, UnbiasedTime.NowTime.AddHours(-hoursAgo).ToString());

            Assert.Equal(invited, bob.IsInvited);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheNameLabelShowsTheSignedInPlayer(bool signedIn)
        {
            if (signedIn)
                SignInFb();
            Watermarks marks = Add<Watermarks>();
            marks.cheater = new GameObject("cheater");
            marks.nameLabel = Child<UILabel>(marks.gameObject);
            // Starts empty, so a signed-out player's label stays blank.
            marks.nameLabel.text = "";

            Frames(1);

            Assert.Equal(signedIn, marks.nameLabel.gameObject.activeSelf);
            Assert.Equal(signedIn ? "Ann Lee" : "", marks.nameLabel.text);
            // The cheater mark is expected to stay hidden in both cases.
            Assert.False(marks.cheater.activeSelf);
        }

        // Friends' ghost race.

        private PVPGhostPreloader GhostMenu()
        {
            PVPGhostPreloader menu = Menu<PVPGhostPreloader>();
            // The scroll view lives under the main tab and acts as its own scroll delegate; each
            // list row is cloned from the prefab built below.
            menu.scrollView = Child<GhostTimeShowDelegate>(menu.MainViewTab);
            menu.scrollView.scrollView = menu.scrollView.gameObject.AddComponent<DynamicScrollView>();
            menu.scrollView.scrollView.scrollDelegate = menu.scrollView;
            GameObject prefab = EngineHost.NewPrefab("row");
            PlayerTopItem row = menu.scrollView.prefab = prefab.AddComponent<PlayerTopItem>();
            row.placeLabel = Child<UILabel>(prefab);
            row.nameLabel = Child<UILabel>(prefab);
            row.valueLabel = Child<UILabel>(prefab);
            row.avatar = Child<UITexture>(prefab);
            row.meMark = Child<UISprite>(prefab).gameObject;
            row.failedMark = Child<UISprite>(prefab).gameObject;
            return menu;
        }

        private static void Ghost(string userId, double time)
        {
            // A finished ghost run with seed 0 on CarRival, lasting the given time.
            Cloud("saveUserGhost", "userId", userId, "seed", 0, "finished", true, "finishTime", time, "carId", "CarRival");
        }

        [Fact]
        public void SignedOutTheGhostMenuShowsTheLoginTab()
        {
            Boot();
            PVPGhostPreloader menu = GhostMenu();

            Frames(1);

            Assert.True(menu.LoginTab.activeSelf);
            Assert.False(menu.LoadingTab.activeSelf || menu.JoinTab.activeSelf || menu.MainViewTab.activeSelf);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OnVKTheGhostMenuAsksToJoinTheOfficialGroupFirst(bool joined)
        {
            // VK is chosen before Boot, so the manager signs in to VK.
            SocialNetworkManager.ChooseSocialNetwork(SocialNetworkEnum.VK);
            VkApi.SignInForHost("7");
            if (joined)
                VkApi.JoinedGroupsForHost.Add(WellalorConfig.GetOfficialGroup());
            Boot();
            PVPGhostPreloader menu = GhostMenu();

            Frames(1);
            if (joined)
                RunUntil(() => menu.MainViewTab.activeSelf);

            Assert.Equal(!joined, menu.JoinTab.activeSelf);
            // The Facebook button is expected only once the group is joined.
            Assert.Equal(joined, menu.fbSocialButton.activeSelf);
        }

        [Fact]
        public void TheGhostMenuListsFriendsBestTimesAndLoadsTheirGhosts()
        {
            Ghost("fb2", 95.5);
            Ghost("fb1", 120);
            Ghost("fb3", 80);
            // Only user 2 is a friend, so user 3's ghost is expected in neither the rows nor the
            // tracks.
            SignInFb("2");
            PVPGhostPreloader menu = GhostMenu();

            Frames(1);
            RunUntil(() => menu.StartButton.activeSelf);

            Assert.False(menu.LoadingTab.activeSelf || menu.DisabledStartButton.activeSelf);
            PlayerTopItem[] rows = menu.scrollView.GetComponentsInChildren<PlayerTopItem>();
            // Sorted, since the row order is not what the test checks.
            Assert.Equal(new[] { "Ann", "Bob" }, rows.Select(r => r.nameLabel.text).OrderBy(n => n));
            Assert.True(rows.Single(r => r.addValue == "fb1").meMark.activeSelf);
            Assert.Equal(new[] { "fb1", "fb2" }, PVPGhostPreloader.tracksToPlay.Select(d => d.userId).OrderBy(id => id));
            // The friends' menu is not a challenge.
            Assert.False(PVPGhostPreloader.isChallenge);
        }

        // One-to-one challenge.

        private static void CarView(string id, string label)
        {
            GameObject prefab = EngineHost.NewPrefab(id);
            CarBuyableItemView view = prefab.AddComponent<CarBuyableItemView>();
            view.label = label;
            view.item = new CarBuyableItem { id = id };
            // Registered under the path AssetsLoader builds for the car id, so the menu can load
            // the car's label.
            EngineHost.RegisterResource(AssetsLoader.GetFileName(id, AssetsLoader.GetItemDirectory(id)), prefab);
        }

        internal static SocialPlayerViewCustom PlayerView()
        {
            SocialPlayerViewCustom view = Add<SocialPlayerViewCustom>();
            view.nameLabel = Child<UILabel>(view.gameObject);
            view.myTexture = Child<UITexture>(view.gameObject);
            return view;
        }

        [Fact]
        public void TheChallengeFindsARivalAndShowsBothRatingsAndCars()
        {
            CarView(Inventory.StartCarId, "Starter");
            CarView("CarRival", "Viper");
            Add<GarageManager>();
            Ghost("fb2", 95.5);
            // Records a challenge won by fb2, so the test expects fb2 rated 1020 against the
            // player's 1000.
            Cloud("finishChallenge", "winnerId", "fb2", "loserId", "fb9", "result", 1.0);
            SignInFb();
            PVPOneToOneChallenge menu = Menu<PVPOneToOneChallenge>();
            menu.myView = PlayerView();
            menu.rivalView = PlayerView();
            menu.winColor = Win;
            menu.loseColor = Lose;

            Frames(1);
            RunUntil(() => menu.StartButton.activeSelf);

            Assert.Equal("Ann", menu.myView.nameLabel.text);
            Assert.Equal("Bob", menu.rivalView.nameLabel.text);
            Assert.Equal("1000", menu.myRating.text);
            Assert.Equal("1020", menu.otherRating.text);
            // The lower rating is shown in the lose colour, the higher in the win colour.
            Assert.Equal(Lose, menu.myRating.color);
            Assert.Equal(Win, menu.otherRating.color);
            Assert.Equal("Starter", menu.myCar.text);
            Assert.Equal("Viper", menu.otherCar.text);
            Assert.True(PVPGhostPreloader.isChallenge);
            // The only track to play is the rival's ghost.
            Assert.Equal("fb2", PVPGhostPreloader.tracksToPlay.Single().userId);
        }
    }
}
