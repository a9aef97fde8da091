// Stand-in for Anti-Cheat Toolkit (Code Stage): obscured values as plain values, prefs over PlayerPrefs, the detector.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        private readonly int value;

        private ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }

        public static implicit operator int(ObscuredInt value) { return value.value; }

        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredFloat
    {
        private readonly float value;

        private ObscuredFloat(float value) { this.value = value; }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }

        public static implicit operator float(ObscuredFloat value) { return value.value; }

        public override string ToString() { return value.ToString(); }
    }

    /// Stores plainly in PlayerPrefs.
    public static class ObscuredPrefs
    {
        public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }

        public static string GetString(string key) { return PlayerPrefs.GetString(key); }

        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }

        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    public class ObscuredCheatingDetector : MonoBehaviour
    {
        private static Action onDetection;

        /// Keeps the callback to call when cheating is detected.
        public static void StartDetection(Action callback) { onDetection = callback; }

        /// Host part: reports a cheat; the callback is called once and detection stops, as the toolkit does.
        public static void Detect()
        {
            Action callback = onDetection;
            onDetection = null;
            if (callback != null)
                callback();
        }
    }
}
