/*
 * Reads and writes three player settings through PlayerPrefs on every access. Flags are kept as 1
 * or 0 and default to on, quality defaults to the engine's current level, and setting sound also
 * sets the global audio volume.
 */
using UnityEngine;

/// <summary>Player settings: graphics quality, sound and notifications, kept in PlayerPrefs.</summary>
public class Settings : SingletonObject<Settings>
{
    public int Quality
    {
        get { return PlayerPrefs.GetInt("settings.quality", QualitySettings.GetQualityLevel()); }
        set { PlayerPrefs.SetInt("settings.quality", value); }
    }

    public bool SoundEnabled
    {
        get { return PlayerPrefs.GetInt("settings.sound", 1) == 1; }
        set
        {
            PlayerPrefs.SetInt("settings.sound", value ? 1 : 0);
            AudioListener.volume = value ? 1f : 0f;
        }
    }

    public bool NotificationsEnabled
    {
        get { return PlayerPrefs.GetInt("settings.notifications", 1) == 1; }
        set { PlayerPrefs.SetInt("settings.notifications", value ? 1 : 0); }
    }
}
