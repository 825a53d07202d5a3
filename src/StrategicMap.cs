using UnityEngine;

/// <summary>Respawn map of the battle; in the tutorial it puts the local player in the preset ship.</summary>
public class StrategicMap : SingletonObject<StrategicMap>
{
    public GameObject panel;

    public void TutorialRespawn(int shipSlot)
    {
        var player = SingletonObject<NetworkManager>.Instance.LocalPlayer;
        SingletonObject<RespawnManager>.Instance.Respawn(player, TutorialController.Instance.createPlayerShip(shipSlot));
        panel.SwitchActive(false);
    }
}
