// Replacement for the Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): obscured types keep plain values; ObscuredPrefs keeps plain values among the PlayerPrefs.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the toolkit, which encrypts keys and values, ObscuredPrefs here writes the plain
    /// value under "obscured." plus the key, so PlayerPrefs.GetInt("obscured.score") reads what
    /// SetInt("score", …) stored.
    /// </summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private int value;

        public ObscuredInt(int value) { this.value = value; }

        public int GetDecrypted() { return value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.value + 1); }
        public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.value - 1); }

        public bool Equals(ObscuredInt other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }

    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private bool value;

        public ObscuredBool(bool value) { this.value = value; }

        public bool GetDecrypted() { return value; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }

        public bool Equals(ObscuredBool other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredBool o && Equals(o); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }

    /// <summary>Prefs kept as plain values among the PlayerPrefs, under a prefix of their own; DeleteAll clears all PlayerPrefs, as the toolkit's does.</summary>
    public static class ObscuredPrefs
    {
        private const string Prefix = "obscured.";

        public static void DeleteAll() { PlayerPrefs.DeleteAll(); }

        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(Prefix + key, value); }
        public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(Prefix + key, defaultValue); }

        public static void SetString(string key, string value) { PlayerPrefs.SetString(Prefix + key, value); }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(Prefix + key, defaultValue); }
    }
}
