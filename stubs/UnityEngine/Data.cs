// Stand-in for the Unity engine: PlayerPrefs, Resources, assets, Debug, Input, Screen, SystemInfo and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    // Preferences kept in memory; EngineHost.Reset clears them.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Held only in memory for the process, unlike Unity, which writes preferences to disk.
        /// </summary>
        private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
    }

    // TextAssets come from Resources/<path>.txt beside the binaries; other assets are what the host registered.
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out Object a))
            {
                if (type.IsInstanceOfType(a)) return a;
                return a is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
            }
            // Only .txt files are read here, unlike Unity, which also takes .json, .xml or .bytes
            // text assets.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return null;
        }

        /// <summary>
        /// Frees nothing here, unlike Unity, which unloads assets no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    // Named assets; the host fills it with Add.
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> content = new Dictionary<string, Object>();

        public void Add(string assetName, Object asset) => content[assetName] = asset;
        public Object Load(string assetName) => content.TryGetValue(assetName, out Object a) ? a : null;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    // Writes to the console (errors to standard error).
    public static class Debug
    {
        public static void Log(object message, Object context = null) => Console.WriteLine(message);
        public static void LogWarning(object message, Object context = null) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message, Object context = null) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception, Object context = null) => Console.Error.WriteLine(exception);
    }

    // No keyboard here: no key is ever pressed.
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => false;
    }

    public enum KeyCode { F, G }

    public static class Screen
    {
        public const int DefaultWidth = 1280, DefaultHeight = 720;
        /// <summary>
        /// Fixed at 1280 by 720, unlike Unity, which reports the current screen or window size.
        /// </summary>
        public static int width => DefaultWidth;
        public static int height => DefaultHeight;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in device";
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// Drops min and max, unlike Unity, whose RangeAttribute keeps them in public fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }
}
