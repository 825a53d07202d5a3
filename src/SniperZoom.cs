using UnityEngine;

/// <summary>Sniper view toggled by its button: the scope overlay over the battle view.</summary>
public class SniperZoom : SingletonObject<SniperZoom>
{
    public GameObject overlay;

    public bool ActiveState { get; private set; }

    public void SwitchZoom()
    {
        if (ActiveState)
            StopZoom();
        else
            StartZoom();
    }

    public void StartZoom()
    {
        ActiveState = true;
        overlay.SetActive(true);
    }

    public void StopZoom()
    {
        ActiveState = false;
        overlay.SetActive(false);
    }
}
