// Plain stand-in of a service: Unity Ads (UnityEngine.Advertisements). No ad is played: once
// initialized it is ready, and Show reports the video as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            Debug.Log("Advertisement: initialized for " + gameId + (testMode ? " (test mode)" : ""));
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            Debug.Log("Advertisement: " + zoneId + " played nothing, Finished");
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}
