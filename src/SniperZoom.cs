using UnityEngine;

/// <summary>Sniper view: the scope overlay over the battle view, closed when the main guns are chosen.</summary>
public class SniperZoom : SingletonObject<SniperZoom>
{
    public GameObject overlay;

    public bool ActiveState { get; private set; }

    public void StopZoom()
    {
        ActiveState = false;
        overlay.SetActive(false);
    }
}
