// Stand-in for Unity Ads (UnityEngine.Advertisements): once initialized every ad is ready and plays to the end; records what was shown.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    /// <summary>
    /// Unlike Unity Ads, readiness ignores the placement id: IsReady is true and Show reports
    /// Finished for any id after Initialize, Failed before it, and never Skipped.
    /// </summary>
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Stand-in record: the placements shown, in order.</summary>
        public static readonly List<string> Shown = new List<string>();

        public static bool isInitialized { get; private set; }
        public static bool testMode { get; private set; }
        public static string gameId { get; private set; }

        static Advertisement()
        {
            Engine.Resetting += () => { Shown.Clear(); isInitialized = false; };
        }

        public static void Initialize(string appId, bool testMode = false)
        {
            gameId = appId;
            Advertisement.testMode = testMode;
            isInitialized = true;
        }

        public static bool IsReady(string placementId) { return isInitialized; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Shown.Add(placementId);
            ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(result);
        }
    }
}
