/*
 * Tests cloud save, restore and the prize ping through button clicks and GameServerClient calls.
 * Each test has a Loom added first, then drives a click or call and runs frames until the
 * asynchronous answer arrives, using the base class's Answer and RunUntil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObreDor;
using ObreDor.Social;
using Parse;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Cloud save and restore: the save and restore buttons on objects, the cloud reached through
    /// ParseServer, its answers handed to the main thread by the scene's Loom.
    /// </summary>
    public class CloudSaveTests : GameTest
    {
        public CloudSaveTests()
        {
            Add<Loom>();
        }

        /// <summary>
        /// A click as the UI gives it: a new object carrying the button's component receives the
        /// OnClick message.
        /// </summary>
        private static void Click<T>() where T : Component
        {
            Add<T>().gameObject.SendMessage("OnClick");
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheSaveButtonSendsTheProgressToTheCloudNeverForACheater(bool cheater)
        {
            DataModel.PlayerInfo.Gold = 500;
            DataModel.PlayerInfo.IsCheater = cheater;

            Click<ButtonSaveCloud>();

            // The save is checked on the cloud itself: progress exists for the player's UID only
            // when he is not a cheater.
            Assert.Equal(!cheater, Answer<bool>(cb => ParseServer.HasProgress(PlayerInfo.UID, cb)));
            if (!cheater)
            {
                string saved = Answer<string>(cb => GameServerClient.Load(cb));
                // Spaces are removed so the check holds however the serializer spaces the JSON.
                Assert.Contains("\"gold\":500", saved.Replace(" ", ""));
            }
        }

        [Fact]
        public void TheRestoreButtonLoadsTheSaveIntoTheDataModelWhileTheLoadingWindowShows()
        {
            // The scene's window system with the loading window, and the loading waiter.
            WindowsScene(WindowType.WaitWindow);
            Add<GUIWaiter>();

            DataModel.PlayerInfo.Gold = 500;
            // The save of 500 goes to the cloud first, then local gold is set to 10, so a restore
            // can be told apart from the local state.
            Assert.True(Answer<bool>(cb => DataModel.SyncWithCloud(true, cb)));
            DataModel.PlayerInfo.Gold = 10;

            Click<ButtonRestoreProgress>();

            // Right after the click the restore is still pending: the wait window is on top and
            // gold is still 10.
            Assert.Equal(WindowType.WaitWindow, Windows.GetLastWindow().GetWindowType());
            Assert.Equal(10, DataModel.PlayerInfo.Gold);
            RunUntil(() => DataModel.PlayerInfo.Gold == 500);
            // The extra frames let the wait window close; none may remain created or in the scene.
            Frames(5);
            Assert.Equal(0, Windows.GetCountCreated());
            Assert.Null(GameObject.FindObjectOfType<Window>());
        }

        [Fact]
        public void PingAnswersThePlayersPrizesOnce()
        {
            // The prize is compared as the long 1000L; the second ping must be empty because the
            // first one used the prize up.
            CloudServer.Prizes[PlayerInfo.UID] = new Dictionary<string, object> { { "gold", 1000L } };

            Assert.Equal(1000L, Answer<Dictionary<string, object>>(cb => GameServerClient.Ping(cb))["gold"]);
            Assert.Empty(Answer<Dictionary<string, object>>(cb => GameServerClient.Ping(cb)));
        }
    }
}
