using UnityEngine;

/// <summary>Colours of the main cannon reload bar.</summary>
public class MainCannonAimingHUD : SingletonObject<MainCannonAimingHUD>
{
    public Color blockedColor = Color.red;
    public Color reloadColor = Color.yellow;
    public Color completeColor = Color.green;
}
