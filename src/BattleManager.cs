/*
 * Runs the battle scene for the local player. Each time the local ship respawns,
 * OnMinePlayerRespawn binds every fire button to its equipment and marks the game as begun. Update
 * hides the terrain warning when its time runs out, toggles the oxygen bar, and respawns a dead
 * local player outside the tutorial. CallExitProcess leaves the room and loads the main menu, only
 * once per battle.
 */
using UnityEngine;

/// <summary>
/// Battle scene flow: first spawn and respawn of the local player in the ship chosen in the
/// hangar (the tutorial spawns its own), fire buttons, the terrain warning, and the exit.
/// </summary>
public class BattleManager : SingletonObject<BattleManager>
{
    public static bool ExitInProgress;

    public ShootButton[] shootButtons = new ShootButton[0];
    public GameObject collisionWarning;
    public float collisionWarningTime = 1f;
    public float respawnDelay = 5f;

    private float warningUntil;
    private float deadTime;

    protected override void Awake()
    {
        base.Awake();
        // ExitInProgress is static and would survive a scene load, so each battle starts by
        // clearing it.
        ExitInProgress = false;
    }

    public void OnMinePlayerRespawn(EquipmentController controller)
    {
        foreach (var button in shootButtons)
        {
            button.Init(controller);
        }
        NetworkObjectManager.instance.GameHasBegun = true;
    }

    public void ShowCollisionWarning()
    {
        collisionWarning.SetActive(true);
        warningUntil = Time.time + collisionWarningTime;
    }

    public void CallExitProcess()
    {
        if (ExitInProgress)
        {
            return;
        }
        // The flag is set before the exit steps, so repeated calls and Update's respawn check stop
        // at once.
        ExitInProgress = true;
        SingletonObject<PlayerInfo>.Instance.AddPlayerStat(PlayerStatsEnum.TotalBattles);
        RotateWindowsManager.firstInit = false;
        NetworkObjectManager.instance.destroyAllBulletsOnUpdate = true;
        PhotonNetwork.LeaveRoom();
        SingletonObject<Bralavik.SceneManager>.Instance.LoadMainMenu();
    }

    void Update()
    {
        if (collisionWarning != null && collisionWarning.activeSelf && Time.time > warningUntil)
        {
            collisionWarning.SetActive(false);
        }

        var player = SingletonObject<NetworkManager>.Instance.LocalPlayer;
        if (player == null || ExitInProgress)
        {
            return;
        }
        if (SpecialUIElementsManager.Instance != null)
        {
            SpecialUIElementsManager.Instance.OxygenBar.SwitchActive(player.isLife && player.IsUnderWater);
        }
        // While the player is alive, and at any time in the tutorial, the timer stays at zero and
        // no respawn happens here.
        if (player.isLife || SingletonObject<NetworkManager>.Instance.CurrentMode == GameModeEnum.Tutorial)
        {
            deadTime = 0f;
            return;
        }
        // Never spawned yet: at once; after a death: once respawnDelay has passed.
        deadTime += Time.deltaTime;
        // With respawnDelay at 5, the respawn comes five seconds of accumulated frame time after
        // the death. The timer is cleared so the next death counts from zero.
        if (player.CurrentShip == null || deadTime >= respawnDelay)
        {
            deadTime = 0f;
            SingletonObject<RespawnManager>.Instance.Respawn(player, SingletonObject<InventoryManager>.Instance.GetPlayerCurrentShipInfoItem());
        }
    }
}
