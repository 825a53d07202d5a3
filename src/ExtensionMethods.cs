/*
 * Shared helpers for game objects, UI widgets, coroutines, Photon property tables, hashing,
 * formatting and characteristics. Most are extension methods that wrap a single engine call. The
 * UI setters write only when the value changes, so callers can call them every frame. The Find and
 * ForComponent overloads for GameObject and Component forward to the Transform or GameObject
 * version, so each lookup rule is written in one place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>Extension and static helpers used across the game.</summary>
public static class ExtensionMethods
{
    public static void SwitchActive(this GameObject go, bool active)
    {
        // Checking activeSelf first means a redundant call does not repeat SetActive and its
        // enable or disable callbacks.
        if (go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    public static void SwitchActive(this Component component, bool active)
    {
        component.gameObject.SwitchActive(active);
    }

    public static void UpdateText(this Text text, string value)
    {
        if (text.text != value)
        {
            text.text = value;
        }
    }

    public static void UpdateSprite(this Image image, Sprite sprite)
    {
        if (image.sprite != sprite)
        {
            image.sprite = sprite;
        }
    }

    /// <summary>Depth-first search of the descendants for one with the given name.</summary>
    public static Transform FindInChildren(this Transform parent, string name)
    {
        // Pre-order search: each direct child is tested before its own subtree. The first match
        // wins, and the parent itself is never tested.
        foreach (Transform child in parent)
        {
            if (child.name == name)
            {
                return child;
            }
            var found = child.FindInChildren(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static GameObject FindInChildren(this GameObject parent, string name)
    {
        var found = parent.transform.FindInChildren(name);
        return found != null ? found.gameObject : null;
    }

    public static Transform FindFirstChildWithName(this Transform parent, string name)
    {
        return parent.FindInChildren(name);
    }

    /// <summary>Calls the action with the object's component T (or the first in its children) if there is one.</summary>
    public static void ForComponent<T>(this GameObject go, Action<T> action, bool includeChildren = false) where T : Component
    {
        // GetComponentInChildren also looks at the object itself first, and the true argument lets
        // it find components on inactive descendants.
        T component = includeChildren ? go.GetComponentInChildren<T>(true) : go.GetComponent<T>();
        if (component != null)
        {
            action(component);
        }
    }

    public static void ForComponent<T>(this Component owner, Action<T> action, bool includeChildren = false) where T : Component
    {
        owner.gameObject.ForComponent(action, includeChildren);
    }

    public static void DestroyAllChildrens(this Transform parent, bool excludeFirstChild = false)
    {
        // Object.Destroy takes effect at the end of the frame, so childCount and the child indexes
        // stay fixed while this loop runs. Starting at 1 keeps the first child, for example a
        // template row.
        for (int i = excludeFirstChild ? 1 : 0; i < parent.childCount; i++)
        {
            UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
        }
    }

    /// <summary>Runs the action after the given seconds on the behaviour's coroutines.</summary>
    public static Coroutine Invoke(this MonoBehaviour behaviour, Action action, float delaySeconds)
    {
        // The coroutine belongs to the behaviour, so deactivating its object or destroying it
        // stops the wait and the action never runs. The returned Coroutine can be passed to
        // StopCoroutine to cancel it.
        return behaviour.StartCoroutine(InvokeRoutine(action, delaySeconds));
    }

    private static IEnumerator InvokeRoutine(Action action, float delaySeconds)
    {
        // WaitForSeconds uses scaled time, so a timeScale of 0 holds the action back.
        yield return new WaitForSeconds(delaySeconds);
        action();
    }

    /// <summary>Lower-case hex MD5 of the UTF-8 string.</summary>
    public static string MD5(this string value)
    {
        using (var md5 = System.Security.Cryptography.MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(value));
            var sb = new StringBuilder();
            foreach (byte b in hash)
            {
                // "x2" writes each byte as two lower-case hex digits, so the 16-byte hash becomes
                // 32 characters.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    public static T GetRandom<T>(this List<T> list)
    {
        // The integer overload of Random.Range excludes its upper bound, so any index from 0 to
        // Count-1 can be picked.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T GetValue<T>(this ExitGames.Client.Photon.Hashtable table, string key, T defaultValue)
    {
        // The pattern match needs the stored value's runtime type to be T. For example, a mode
        // stored as an int must be read with T as int, or the default comes back.
        if (table != null && table.ContainsKey(key) && table[key] is T value)
        {
            return value;
        }
        return defaultValue;
    }

    public static object GetPropertyDef(this PhotonPlayer player, string key, object defaultValue)
    {
        var properties = player.CustomProperties;
        if (properties != null && properties.ContainsKey(key))
        {
            // Unlike GetValue, the raw object is returned with no type check, and callers cast it
            // themselves.
            return properties[key];
        }
        return defaultValue;
    }

    /// <summary>True for a real null and for a destroyed engine object.</summary>
    public static bool IsNullOrMissingReference(this UnityEngine.Object obj)
    {
        // The engine's overloaded == is also true for an object whose native side has been
        // destroyed, which a plain null check would miss.
        return obj == null;
    }

    /// <summary>Runs the action only outside the editor (store, analytics and SDK calls).</summary>
    public static void ExecuteIfNotInEditor(Action action)
    {
        if (!Application.isEditor)
        {
            action();
        }
    }

    public static void SetOnClickListener(this Button button, UnityAction action)
    {
        // RemoveAllListeners clears only listeners added from script, so calling this again
        // replaces the action instead of stacking it. Listeners set in the inspector stay.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(action);
    }

    public static string ToStringFull(this Dictionary<string, object> dictionary)
    {
        // Produces text such as "a=1, b=2", using each value's ToString.
        return string.Join(", ", dictionary.Select(pair => pair.Key + "=" + pair.Value));
    }

    /// <summary>"1d 02:03:04", or "02:03:04" under a day; a negative span shows as zero.</summary>
    public static string GetStringLeftTime(TimeSpan left)
    {
        if (left < TimeSpan.Zero)
        {
            left = TimeSpan.Zero;
        }
        string time = string.Format("{0:00}:{1:00}:{2:00}", left.Hours, left.Minutes, left.Seconds);
        return left.Days > 0 ? left.Days + "d " + time : time;
    }

    /// <summary>Characteristics that belong to the main cannon, not the hull.</summary>
    public static bool IsWeapon(this CharacteristicsEnum type)
    {
        switch (type)
        {
            case CharacteristicsEnum.ShellDamage:
            case CharacteristicsEnum.ShellSpeed:
            case CharacteristicsEnum.FiringRange:
            case CharacteristicsEnum.Dispersion:
            case CharacteristicsEnum.DispersionCoef:
                return true;
            default:
                return false;
        }
    }
}
