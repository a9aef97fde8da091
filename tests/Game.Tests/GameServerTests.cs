using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Facebook;
using Facebook.MiniJSON;
using GameServer;
using ObreDor.Social;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game server through GameServerClient and HTTPClient, their requests carried by the
    /// scene's Loom to the server stand-in.
    /// </summary>
    public class GameServerTests : GameTest
    {
        public GameServerTests()
        {
            Add<Loom>();
        }

        private static List<object> Rows(Result<string> result)
        {
            // The result's error text is the assertion message, so a failed load shows why before
            // the cast below.
            Assert.False(result.HasError, result.error);
            return (List<object>)Json.Deserialize(result.value);
        }

        [Fact]
        public void ThePlayerRegistersSendsHisProfilePushesAHighscoreAndLoadsTheHighscores()
        {
            Assert.True(Answer<bool>(cb => GameServerClient.Register(cb)));
            Assert.True(DataModel.PlayerInfo.IsRegistered);

            Assert.True(Answer<bool>(cb => GameServerClient.SendProfile(cb)));
            Assert.True(DataModel.PlayerInfo.IsProfileSent);
            Assert.True(Answer<bool>(cb => GameServerClient.PushHighscore("track1", 120, "run", cb)));
            // The second push is lower; the single row must still hold 120 and the first push's
            // data, so a worse run never replaces the best.
            Assert.True(Answer<bool>(cb => GameServerClient.PushHighscore("track1", 90, "worse run", cb)));

            // Single: one player pushed twice, and the answer must still hold one row for him.
            var row = (Dictionary<string, object>)Rows(Answer<Result<string>>(cb => GameServerClient.LoadHighscores(r => cb(r)))).Single();
            Assert.Equal(PlayerInfo.UID, row["uid"]);
            Assert.Equal(120L, row["highscore"]);
            Assert.Equal("run", row["data"]);
        }

        [Theory]
        [InlineData(RuntimePlatform.Android, 1)]
        [InlineData(RuntimePlatform.IPhonePlayer, 0)]
        public void TheAssetsListHoldsTheAssetsOfThePlayersPlatform(RuntimePlatform platform, int count)
        {
            // The one asset is marked Android; the list answers only assets of
            // Application.platform, so Android gets 1 and iPhone 0.
            GameServerStub.AddAsset("CarCamaro", "http://bundles/carcamaro", "Android");
            Application.platform = platform;

            List<object> assets = Rows(Answer<Result<string>>(cb => GameServerClient.Assets(r => cb(r))));

            Assert.Equal(count, assets.Count);
        }

        [Theory]
        [InlineData("123", "fb123")]
        [InlineData(null, "fbId")]
        public void TheProfileCarriesTheSignedInPlayersSocialIdAndNoneWhenSignedOut(string facebookUser, string searched)
        {
            if (facebookUser != null)
            {
                FB.AddUserForHost(facebookUser, "Ann", "Lee", "http://pictures/ann");
                FB.SignInForHost(facebookUser);
                SocialNetworkManager.CurrentSocial.Init();
                RunUntil(() => SocialNetworkManager.CurrentSocial.IsLoggedIn);
            }
            Assert.True(Answer<bool>(cb => GameServerClient.SendProfile(cb)));
            Assert.True(Answer<bool>(cb => GameServerClient.PushHighscore("track1", 120, "run", cb)));

            // Signed out, the search is for the literal fbId, and no row may match it.
            List<object> found = Rows(Answer<Result<string>>(cb => HTTPClient.LoadFBHighscores(new List<string> { searched }, r => cb(r))));

            Assert.Equal(facebookUser != null ? 1 : 0, found.Count);
        }

        [Theory]
        [InlineData("/api/token")]
        [InlineData("/api/register")]
        public void RegisteringFailsWithoutATokenOrOnAServerErrorAndMayBeTriedAgain(string failing)
        {
            // Failing either the token fetch or the register call must answer false, leave the
            // player unregistered and clear isRegistering, so the retry after FailPath is cleared
            // goes through.
            GameServerStub.FailPath = failing;

            Assert.False(Answer<bool>(cb => GameServerClient.Register(cb)));
            Assert.False(DataModel.PlayerInfo.IsRegistered);
            Assert.False(DataModel.isRegistering);

            GameServerStub.FailPath = null;
            Assert.True(Answer<bool>(cb => GameServerClient.Register(cb)));
        }

        [Fact]
        public void AFailedCallAnswersFalseOrAnError()
        {
            // Registered first, so only the failing path stops the push.
            Assert.True(Answer<bool>(cb => GameServerClient.Register(cb)));
            GameServerStub.FailPath = "/api/highscorePush";
            Assert.False(Answer<bool>(cb => GameServerClient.PushHighscore("track1", 120, "run", cb)));

            // A server that cannot be reached.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
            // The address takes effect on the next calls, so SendProfile, LoadHighscores and
            // Assets all meet the refused connection; the base class sets it anew for the next
            // test.
            Assert.False(Answer<bool>(cb => GameServerClient.SendProfile(cb)));
            Assert.True(Answer<Result<string>>(cb => GameServerClient.LoadHighscores(r => cb(r))).HasError);
            Assert.True(Answer<Result<string>>(cb => GameServerClient.Assets(r => cb(r))).HasError);
        }
    }
}
