using UnityEngine;

/// <summary>Shows the elite mark while the current ship is elite; refreshed after each upgrade.</summary>
public class EliteViewer : SingletonObject<EliteViewer>
{
    public GameObject eliteMark;

    void Start()
    {
        SingletonObject<UpgradesManager>.Instance.eventCompleteUpgrade += OnUpgrade;
        OnUpgrade(null);
    }

    void OnDestroy()
    {
        if (SingletonObject<UpgradesManager>.Instance != null)
            SingletonObject<UpgradesManager>.Instance.eventCompleteUpgrade -= OnUpgrade;
    }

    public void OnUpgrade(UpgradeProcess upgrade)
    {
        var ship = SingletonObject<InventoryManager>.Instance.GetPlayerCurrentShipInfoItem();
        eliteMark.SwitchActive(ship != null && ship.IsEliteShip());
    }
}
