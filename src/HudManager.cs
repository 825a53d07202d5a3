using UnityEngine;

/// <summary>
/// Battle HUD colours and the main cannon's aiming marks: one reload bar per gun of the local
/// player's main cannon, drawn every frame while the main cannon is the main mode.
/// </summary>
public class HudManager : SingletonObject<HudManager>
{
    public Color alliesColor = Color.blue;
    public Color enemyColor = Color.red;
    public GameObject mainCannonDecals;
    public ReloadBar[] reloadBars = new ReloadBar[0];

    /// <summary>Equipment type (as int) of the local player's main mode; -1 without one.</summary>
    public int CurrentHudMode { get; private set; }

    void Update()
    {
        var player = SingletonObject<NetworkManager>.Instance.LocalPlayer;
        var controller = player != null && player.isLife ? player.GetComponent<EquipmentController>() : null;
        var mode = controller != null ? controller.CurrentMainMode : null;
        CurrentHudMode = mode != null ? (int)mode.inventoryItem.equipmentType : -1;

        bool cannon = CurrentHudMode == (int)EquipmentTypes.MainCannon && mainCannonDecals != null && mainCannonDecals.activeSelf;
        var states = cannon ? mode.GetStates() : null;
        for (int i = 0; i < reloadBars.Length; i++)
        {
            bool show = cannon && i < states.Count;
            reloadBars[i].SwitchActive(show);
            if (show)
            {
                reloadBars[i].Draw(states[i]);
            }
        }
    }
}
