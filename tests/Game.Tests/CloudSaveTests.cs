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

        /// <summary>Makes the call and runs frames until its answer came.</summary>
        private static T Answer<T>(Action<Action<T>> call)
        {
            bool came = false;
            T value = default(T);
            call(v => { value = v; came = true; });
            RunUntil(() => came);
            return value;
        }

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

            Assert.Equal(!cheater, Answer<bool>(cb => ParseServer.HasProgress(PlayerInfo.UID, cb)));
            if (!cheater)
            {
                string saved = Answer<string>(cb => GameServerClient.Load(cb));
                Assert.Contains("\"gold\":500", saved.Replace(" ", ""));
            }
        }

        [Fact]
        public void TheRestoreButtonLoadsTheSaveIntoTheDataModelWhileTheLoadingWindowShows()
        {
            // The scene's window system with the loading window, and the loading waiter.
            foreach (string name in new[] { "windows", "windowsToWait" })
            {
                object list = typeof(Windows).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                list.GetType().GetMethod("Clear").Invoke(list, null);
            }
            GameObject host = new GameObject("Windows");
            host.SetActive(false);
            Windows windows = host.AddComponent<Windows>();
            windows.windowAnimations = new WindowAnimation[0];
            windows.typesStrings = Enum.GetNames(typeof(WindowType)).Select(n => "Windows/" + n).ToArray();
            host.SetActive(true);
            GameObject prefab = EngineHost.NewPrefab("WaitWindow");
            prefab.AddComponent<Camera>();
            Window wait = prefab.AddComponent<Window>();
            wait.panels = wait.panelsInner = new UIPanel[0];
            wait.settings = new Window.Settings { windowAnimations = new WindowAnimation[0], showSpeed = 0.1f, hideSpeed = 0.1f };
            EngineHost.RegisterResource("Windows/" + WindowType.WaitWindow, prefab);
            Add<GUIWaiter>();

            DataModel.PlayerInfo.Gold = 500;
            Assert.True(Answer<bool>(cb => DataModel.SyncWithCloud(true, cb)));
            DataModel.PlayerInfo.Gold = 10;

            Click<ButtonRestoreProgress>();

            Assert.Equal(WindowType.WaitWindow, Windows.GetLastWindow().GetWindowType());
            Assert.Equal(10, DataModel.PlayerInfo.Gold);
            RunUntil(() => DataModel.PlayerInfo.Gold == 500);
            Frames(5);
            Assert.Equal(0, Windows.GetCountCreated());
            Assert.Null(GameObject.FindObjectOfType<Window>());
        }

        [Fact]
        public void PingAnswersThePlayersPrizesOnce()
        {
            CloudServer.Prizes[PlayerInfo.UID] = new Dictionary<string, object> { { "gold", 1000L } };

            Assert.Equal(1000L, Answer<Dictionary<string, object>>(cb => GameServerClient.Ping(cb))["gold"]);
            Assert.Empty(Answer<Dictionary<string, object>>(cb => GameServerClient.Ping(cb)));
        }
    }
}
