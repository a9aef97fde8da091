// Stands in for the Unity Ads SDK (UnityEngine.Advertisements) of Unity 4.6.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>Host: whether a video is ready, and what a shown video answers.</summary>
        public static bool Ready = true;
        public static ShowResult Result = ShowResult.Finished;
        public static int ShowCount;

        public static bool isReady(string zoneId = null)
        {
            return Ready;
        }

        /// <summary>Plays at once: answers the host's result, or Failed when no video is ready.</summary>
        public static void Show(string zoneId = null, ShowOptions options = null)
        {
            ShowResult result = Ready ? Result : ShowResult.Failed;
            if (Ready)
            {
                ShowCount++;
            }
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }

        public static void Reset()
        {
            Ready = true;
            Result = ShowResult.Finished;
            ShowCount = 0;
        }
    }
}
