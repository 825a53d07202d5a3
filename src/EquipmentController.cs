using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Weapons of a ship. SwitchShip builds the ship model and one slot per fitted weapon item
/// (slot index = the item's Slot), with a weapon on every mount point of that slot. The main-mode
/// slot is the one aimed and selected each frame; fire goes out as an RPC so every client
/// launches the same shells.
/// </summary>
public class EquipmentController : BaseEquipmentController
{
    public const int SlotCount = 6;

    public WeaponEquipmentSlot[] slots = new WeaponEquipmentSlot[SlotCount];
    public ShipInventoryItem currentShip;
    public GameObject torpedoSight;

    public WeaponEquipmentSlot CurrentMainMode { get; protected set; }
    public Vector3 AimDirection { get; protected set; }

    protected override void Awake()
    {
        base.Awake();
        currentNetworkPlayer = GetComponent<BaseNetworkPlayer>();
    }

    public ShipInventoryItem SwitchShip(InventoryInfoItem shipInfo)
    {
        currentShipItemInfo = shipInfo;
        currentShip = (ShipInventoryItem)Instantiate(shipInfo.item, transform, false);
        foreach (var collision in currentShip.GetComponentsInChildren<PlayerCollision>())
        {
            collision.networkPlayer = currentNetworkPlayer;
        }

        var mounts = currentShip.GetComponentsInChildren<MountPoint>();
        slots = new WeaponEquipmentSlot[SlotCount];
        foreach (var fitted in shipInfo.containsItems.Where(x => x.isUsed && x.item is Weapon))
        {
            int id = (int)fitted.Slot;
            var slot = new WeaponEquipmentSlot(id, this) { inventoryItem = (Weapon)fitted.item, weapons = new List<Weapon>() };
            foreach (var mount in mounts.Where(m => m.slot == fitted.Slot))
            {
                var weapon = (Weapon)Instantiate(fitted.item, mount.transform, false);
                weapon.Init(mount.angleDefault, this, mount);
                weapon.SpawnModel(false);
                slot.weapons.Add(weapon);
            }
            slots[id] = slot;
        }
        CurrentMainMode = slots.FirstOrDefault(s => s != null && s.inventoryItem.IsRequireMainMode);
        if (torpedoSight != null)
        {
            torpedoSight.SetActive(false);
        }
        return currentShip;
    }

    public void SetElite(bool elite)
    {
    }

    public WeaponEquipmentSlot GetSlotByWeaponType(EquipmentTypes type)
    {
        return slots.FirstOrDefault(s => s != null && s.inventoryItem.equipmentType == type);
    }

    IEnumerable<Weapon> AllWeapons()
    {
        return slots.Where(s => s != null).SelectMany(s => s.weapons);
    }

    public void AimTo(Vector3 point)
    {
        AimDirection = (point - transform.position).normalized;
        foreach (var weapon in AllWeapons())
        {
            weapon.AimTo(point);
        }
    }

    /// <summary>Aim along a direction: a point that far ahead along it.</summary>
    public void SetDirection(Vector3 direction)
    {
        AimDirection = direction.normalized;
        foreach (var weapon in AllWeapons())
        {
            weapon.AimTo(weapon.transform.position + AimDirection * weapon.CachedCharacteristics[CharacteristicsEnum.FiringRange]);
        }
    }

    /// <summary>
    /// Fire button of a slot. A main-mode weapon that is not the current mode becomes the mode
    /// first (no shot); otherwise the slot fires by its rules.
    /// </summary>
    public override void Shoot(int slot)
    {
        var weaponSlot = slots[slot];
        if (weaponSlot == null || !currentNetworkPlayer.isLife || currentNetworkPlayer.IsUnderWater)
        {
            return;
        }
        if (weaponSlot.inventoryItem.IsRequireMainMode && CurrentMainMode != weaponSlot)
        {
            SetMainMode(weaponSlot);
            return;
        }
        weaponSlot.Shoot(currentNetworkPlayer, weaponSlot.inventoryItem.UseBarrage);
    }

    public void SetMainMode(WeaponEquipmentSlot slot)
    {
        CurrentMainMode = slot;
        if (torpedoSight != null)
        {
            // Shown again at the tube it was last attached to; Select moves it when the tube changes.
            torpedoSight.SetActive(slot.inventoryItem.equipmentType == EquipmentTypes.Torpedo);
        }
        slot.Select();
    }

    /// <summary>Shows the main cannon's aiming marks: the main cannon becomes the main mode.</summary>
    public void ActivateMainCannonAimongHUDDecals()
    {
        var mainCannon = GetSlotByWeaponType(EquipmentTypes.MainCannon);
        if (mainCannon != null)
        {
            SetMainMode(mainCannon);
        }
        SingletonObject<HudManager>.Instance.mainCannonDecals.SetActive(true);
    }

    public override void NetworkLaunch(Weapon weapon, Quaternion rotation, float angle, float maxDispersion)
    {
        var slot = slots.First(s => s != null && s.weapons.Contains(weapon));
        photonView.RPC("RpcLaunch", PhotonTargets.All, slot.id, slot.weapons.IndexOf(weapon), rotation, angle, maxDispersion);
    }

    [PunRPC]
    protected void RpcLaunch(int slotId, int weaponIndex, Quaternion rotation, float angle, float maxDispersion)
    {
        slots[slotId].weapons[weaponIndex].Launch(rotation, angle, maxDispersion, currentNetworkPlayer);
    }

    /// <summary>Local player died: fire buttons and the torpedo sight go away until the respawn.</summary>
    public void OnDeath()
    {
        if (torpedoSight != null)
        {
            torpedoSight.SetActive(false);
        }
        foreach (var button in SingletonObject<BattleManager>.Instance.shootButtons)
        {
            button.SwitchActive(false);
        }
    }

    void Update()
    {
        if (currentShip == null)
        {
            return;
        }
        foreach (var slot in slots.Where(s => s != null))
        {
            slot.Update();
        }
        // The main mode re-picks its gun (torpedo tube by angle) as the aim moves.
        if (currentNetworkPlayer.isMe && currentNetworkPlayer.isLife && CurrentMainMode != null && CurrentMainMode.weapons.Count > 0)
        {
            CurrentMainMode.Select();
        }
    }
}
