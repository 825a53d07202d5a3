// Stand-in for the platform's cloud saved-games service: named saves kept as files under Engine.DataFolder/cloud.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class CloudSave
{
    /// <summary>Stand-in record: how many times the saved-games screen was asked for.</summary>
    public static int UIShownCount { get; private set; }

    static CloudSave() { Engine.Resetting += () => UIShownCount = 0; }

    private static string PathOf(string name)
    {
        return Path.Combine(Engine.DataFolder, "cloud", name + ".json");
    }

    public static void Write(string name, string data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(PathOf(name)));
        File.WriteAllText(PathOf(name), data);
    }

    /// <summary>The save's data, or null when there is none.</summary>
    public static string Read(string name)
    {
        return File.Exists(PathOf(name)) ? File.ReadAllText(PathOf(name)) : null;
    }

    public static void Delete(string name)
    {
        if (File.Exists(PathOf(name)))
            File.Delete(PathOf(name));
    }

    public static void ShowSavedGamesUI()
    {
        UIShownCount++;
    }
}
