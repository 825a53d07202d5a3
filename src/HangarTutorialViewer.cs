using UnityEngine;

/// <summary>
/// Hangar hints: an arrow with a message, and the hint pointing at the artillery window.
/// </summary>
public class HangarTutorialViewer : SingletonObject<HangarTutorialViewer>
{
    public const string ArtilleryClickedKey = "hangarTutorialArtillery";

    public GameObject arrowMessage;
    public GameObject artilleryHint;

    /// <summary>While set (a wheel spin or a purchase runs), the arrow message stays.</summary>
    public bool BlockFlag;

    void Start()
    {
        artilleryHint.SetActive(!PlayerPrefs.HasKey(ArtilleryClickedKey));
    }

    public void HideArrowMessage()
    {
        if (BlockFlag) return;
        arrowMessage.SetActive(false);
    }

    /// <summary>The artillery window was opened: its hint is done for good.</summary>
    public void ClickToArtillery()
    {
        artilleryHint.SetActive(false);
        PlayerPrefs.SetInt(ArtilleryClickedKey, 1);
        PlayerPrefs.Save();
    }
}
