// The start: plays Unity's part. It starts the game server stand-in, builds the objects of the boot
// scene with the fields the scene sets, runs frames and prints what the game did.
using System;
using System.Linq;
using System.Threading;
using ObreDor;
using ObreDor.Social;
using UnityEngine;

internal static class Program
{
    private static void Main()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.GameServerStub.Start());

        // The boot scene: objects are built inactive, their fields set, then woken as a scene load does.
        GameObject scene = new GameObject("Boot");
        scene.SetActive(false);
        scene.AddComponent<GameSingleton>();
        scene.AddComponent<Loom>();
        scene.AddComponent<SocialNetworkManager>();
        scene.AddComponent<ServerLeaderboards>().parseServer = scene.AddComponent<ParseServer>();
        scene.AddComponent<GarageManager>();
        scene.AddComponent<MaterialManager>();
        scene.AddComponent<InterstitialAdsManager>().admobKey = "admob";
        scene.AddComponent<DailyRewards>().dailyRewards.Add(new DailyRewardInfo { goldReward = 100 });
        scene.AddComponent<Configurator>().configurations = new System.Collections.Generic.List<Configuration>();
        Windows windows = scene.AddComponent<Windows>();
        windows.tweener = scene.AddComponent<ObreDor.Tweener>();
        windows.windowAnimations = new WindowAnimation[0];
        windows.typesStrings = Enum.GetNames(typeof(WindowType)).Select(name => "Windows/" + name).ToArray();
        RegisterWindowPrefab(WindowType.OkWindow, windows.tweener);
        RegisterWindowPrefab(WindowType.DailyRewardWindow, windows.tweener);
        scene.SetActive(true);
        Frames(2);
        Window daily = Windows.GetLastWindow();
        Console.WriteLine("Window shown at start: " + daily.GetWindowType());
        daily.Hide();

        bool? profileSent = null;
        GameServerClient.SendProfile(sent => profileSent = sent);
        Frames(500, () => profileSent.HasValue);
        Console.WriteLine("Player " + PlayerInfo.UID + " registered: " + DataModel.PlayerInfo.IsRegistered);
        Console.WriteLine("Profile sent: " + profileSent);

        Console.WriteLine("Garage items: " + string.Join(", ", GarageManager.Instance.buyableItems));

        Window window = Windows.Show(WindowType.OkWindow);
        Frames(60);
        Console.WriteLine("Window shown: " + window.GetWindowType() + ", windows open: " + Windows.GetCountCreated());
        window.Hide();
        Frames(60);
        Console.WriteLine("Window hidden, windows open: " + Windows.GetCountCreated() + ", destroyed: " + (window == null));
    }

    /// <summary>A window prefab (an engine asset) where typesStrings points.</summary>
    private static void RegisterWindowPrefab(WindowType type, ObreDor.Tweener tweener)
    {
        GameObject prefab = EngineHost.NewPrefab(type.ToString());
        prefab.AddComponent<Camera>();
        Window window = prefab.AddComponent<Window>();
        window.panels = new[] { prefab.AddComponent<UIPanel>() };
        window.panelsInner = new UIPanel[0];
        window.settings = new Window.Settings { windowAnimations = new WindowAnimation[0], animationTweener = tweener };
        EngineHost.RegisterResource("Windows/" + type, prefab);
    }

    /// <summary>Runs frames of a thirtieth of a second, until done holds if given.</summary>
    private static void Frames(int count, Func<bool> done = null)
    {
        for (int i = 0; i < count && (done == null || !done()); i++)
        {
            EngineHost.RunFrame(1f / 30);
            Thread.Sleep(done == null ? 0 : 5);
        }
    }
}
