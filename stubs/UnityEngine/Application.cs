// Stand-in for the Unity engine: Application (platform, paths, URLs, levels, quitting) and RuntimePlatform.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer, Android, WP8Player }

    // The running application; the host may set platform and reads LastOpenedURL.
    public static class Application
    {
        private static string dataPath;
        private static readonly List<string> levels = new List<string>();

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static string LastOpenedURL { get; private set; }
        public static string loadedLevelName { get; private set; } = "";

        // A temporary folder, made anew after each reset.
        public static string persistentDataPath
        {
            get => dataPath ??= Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        public static void OpenURL(string url) => LastOpenedURL = url;
        public static void Quit() { } // the host runs on

        // Destroys the scene's objects not kept by DontDestroyOnLoad, then calls OnLevelWasLoaded(level) on the rest.
        // A level's index is its order of first loading (the starting scene is 0).
        public static void LoadLevel(string name)
        {
            foreach (GameObject go in EngineHost.objects.ToArray())
                if (go.transform.parent is null && go.InScene && !go.keep) Object.Destroy(go);
            if (!levels.Contains(name)) levels.Add(name);
            loadedLevelName = name;
            int level = levels.IndexOf(name) + 1;
            foreach (MonoBehaviour b in EngineHost.behaviours.ToArray()) if (b.Runs) Messages.Send(b, "OnLevelWasLoaded", level);
        }

        internal static void ResetHost()
        {
            platform = RuntimePlatform.Android;
            LastOpenedURL = null;
            loadedLevelName = "";
            levels.Clear();
            if (dataPath != null && Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
            dataPath = null;
        }
    }
}
