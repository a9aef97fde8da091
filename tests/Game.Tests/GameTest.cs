using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using ObreDor;
using ObreDor.Social;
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
            Facebook.FB.ResetForHost();
            com.playGenesis.VkUnityPlugin.VkApi.ResetForHost();
            Social.ResetForHost();
            BundleUtilities.InstalledApps.Clear();
            LocalPushesCenter.ClearAllNotifications();
            RateMeController.BoughtItem = false;
            // As a new scene: the game's static references to the old scene's objects go, the data
            // model and the networks are made anew, and no window is shown or waiting.
            foreach (Type type in typeof(DataModel).Assembly.GetTypes())
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool sceneReference = typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || typeof(Delegate).IsAssignableFrom(field.FieldType);
                    bool remade = type == typeof(DataModel) || type == typeof(SocialNetworkManager);
                    if (!field.IsLiteral && !field.IsInitOnly && !field.FieldType.IsValueType && (sceneReference || remade))
                    {
                        field.SetValue(null, null);
                    }
                }
            }
            ((System.Collections.IDictionary)typeof(InstancePool).GetField("objects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            foreach (string name in new[] { "windows", "windowsToWait" })
            {
                object list = typeof(Windows).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                list.GetType().GetMethod("Clear").Invoke(list, null);
            }
        }

        /// <summary>
        /// The scene's Windows object, its window names as the scene sets them, with a plain prefab
        /// (an engine asset) for each given window.
        /// </summary>
        protected static Windows WindowsScene(params WindowType[] types)
        {
            GameObject host = new GameObject("Windows");
            host.SetActive(false);
            Windows windows = host.AddComponent<Windows>();
            windows.tweener = host.AddComponent<ObreDor.Tweener>();
            windows.windowAnimations = new WindowAnimation[0];
            windows.typesStrings = Enum.GetNames(typeof(WindowType)).Select(n => "Windows/" + n).ToArray();
            host.SetActive(true);
            foreach (WindowType type in types)
            {
                GameObject prefab = EngineHost.NewPrefab(type.ToString());
                prefab.AddComponent<Camera>();
                Window window = prefab.AddComponent<Window>();
                window.panels = new[] { prefab.AddComponent<UIPanel>() };
                window.panelsInner = new UIPanel[0];
                window.settings = new Window.Settings { animate = false, windowAnimations = new WindowAnimation[0], animationTweener = windows.tweener };
                EngineHost.RegisterResource("Windows/" + type, prefab);
            }
            return windows;
        }

        /// <summary>The top window's type, or null when none is shown.</summary>
        protected static WindowType? Shown()
        {
            Window last = Windows.GetLastWindow();
            return last == null ? (WindowType?)null : last.GetWindowType();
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

        /// <summary>Makes the call and runs frames until its answer came.</summary>
        protected static T Answer<T>(Action<Action<T>> call)
        {
            bool came = false;
            T value = default(T);
            call(v => { value = v; came = true; });
            RunUntil(() => came);
            return value;
        }

        /// <summary>Fills the object, label and texture fields of view with new objects named after the field.</summary>
        protected static T Fill<T>(T view) where T : Component
        {
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (field.FieldType == typeof(GameObject) && !field.IsAssembly)
                    field.SetValue(view, new GameObject(field.Name));
                else if (typeof(UIWidget).IsAssignableFrom(field.FieldType))
                    field.SetValue(view, new GameObject(field.Name).AddComponent(field.FieldType));
            }
            return view;
        }

        /// <summary>A new scene object carrying T.</summary>
        protected static T Add<T>(string name = null) where T : Component
        {
            return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
        }
    }
}
