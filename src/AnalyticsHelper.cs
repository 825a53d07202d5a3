/*
 * Wraps Unity Analytics custom events: each call logs the event to the console, and outside the
 * editor sends it with the app version and, when an ABTest instance exists, its current number
 * attached under "ab".
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class AnalyticsHelper
{
    public static void AddEvent(string eventName, string key = null, object val = null)
    {
        Debug.Log("<color=blue>Send analytics " + eventName + "(" + key + "; " + val + ")</color>");
        // In the editor the event is only logged and never sent.
        if (Application.isEditor) return;
        var args = new Dictionary<string, object>();
        args.Add("Version", Application.version);
        if (SingletonObject<ABTest>.Instance != null)
            args.Add("ab", SingletonObject<ABTest>.Instance.currentNumber);

        // The extra pair is sent only when both key and value are non-null.
        if (key != null && val != null)
            args.Add(key, val);
        Analytics.CustomEvent(eventName, args);
    }

    public static void AddEvent(string eventName, Dictionary<string, object> paramsDictionary)
    {
        Debug.Log("<color=blue>Send analytics " + eventName + "(" + paramsDictionary.ToStringFull() + ")</color>");
        if (Application.isEditor) return;
        // Keys go into the caller's own dictionary, which must not already hold "Version" or "ab",
        // because Dictionary.Add throws on a duplicate key.
        paramsDictionary.Add("Version", Application.version);
        if (SingletonObject<ABTest>.Instance != null)
            paramsDictionary.Add("ab", SingletonObject<ABTest>.Instance.currentNumber);
        Analytics.CustomEvent(eventName, paramsDictionary);
    }
}
