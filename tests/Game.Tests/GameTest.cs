using System;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine keeps static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of the game's tests: each test starts on an empty engine, empty prefs, a fresh data model
    /// and fresh stand-ins, with the game server stand-in running and the game pointed at it.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            Reset();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.GameServerStub.Start());
        }

        public void Dispose()
        {
            Reset();
        }

        private static void Reset()
        {
            EngineHost.Reset();
            GameServer.GameServerStub.Reset();
            Parse.ParseCloud.Reset();
            UnityEngine.Advertisements.Advertisement.Reset();
            UnityEngine.Cloud.Analytics.UnityAnalytics.Reset();
            AppMetrica.Reset();
            GoogleAnalytics.Reset();
            GoogleMobileAds.Api.InterstitialAd.Reset();
            Unibiller.Reset();
            BundleUtilities.InstalledApps.Clear();
            LocalPushesCenter.ClearAllNotifications();
            RateMeController.BoughtItem = false;
            Facebook.FB.ResetForHost(); com.playGenesis.VkUnityPlugin.VkApi.ResetForHost(); UnityEngine.Social.ResetForHost(); foreach (FieldInfo f in typeof(ObreDor.Social.SocialNetworkManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic)) if (!f.IsLiteral) f.SetValue(null, null);
            foreach (FieldInfo field in typeof(DataModel).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (!field.IsInitOnly && !field.IsLiteral && !field.FieldType.IsValueType)
                {
                    field.SetValue(null, null);
                }
            }
        }

        /// <summary>Runs count frames of dt seconds.</summary>
        protected static void Frames(int count, float dt = 0.1f)
        {
            for (int i = 0; i < count; i++)
            {
                EngineHost.RunFrame(dt);
            }
        }

        /// <summary>Runs frames until done holds (an HTTP or cloud answer came), failing after maxFrames.</summary>
        protected static void RunUntil(Func<bool> done, int maxFrames = 500)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                EngineHost.RunFrame(0.02f);
                Thread.Sleep(5);
            }
            Assert.True(done(), "the awaited answer never came");
        }

        /// <summary>A new scene object carrying T.</summary>
        protected static T Add<T>(string name = null) where T : Component
        {
            return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
        }
    }
}
