// Stand-in for the Facebook SDK (Facebook.Unity): records the calls it is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Unlike the SDK, nothing is sent and Init finishes before it returns: it sets IsInitialized
    /// and calls onInitComplete, onHideUnity is never called, and each log call only appends to
    /// Calls and LoggedEvents.
    /// </summary>
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class AppEventName
    {
        public const string AchievedLevel = "fb_mobile_level_achieved";
        public const string SpentCredits = "fb_mobile_spent_credits";
        public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
    }

    public static class FB
    {
        /// <summary>Stand-in record: one line per call ("Init", "ActivateApp", "LogAppEvent name", "LogPurchase currency").</summary>
        public static readonly List<string> Calls = new List<string>();
        /// <summary>Stand-in record: the logged events with their value and parameters.</summary>
        public static readonly List<(string name, float? value, Dictionary<string, object> parameters)> LoggedEvents = new List<(string, float?, Dictionary<string, object>)>();

        public static bool IsInitialized { get; private set; }

        static FB()
        {
            Engine.Resetting += () => { Calls.Clear(); LoggedEvents.Clear(); IsInitialized = false; };
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Calls.Add("Init");
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
            Calls.Add("ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Calls.Add("LogAppEvent " + logEvent);
            LoggedEvents.Add((logEvent, valueToSum, parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Calls.Add("LogPurchase " + currency);
            LoggedEvents.Add(("fb_mobile_purchase", logPurchase, parameters));
        }
    }
}
