/*
 * Abstract base that exposes the current item and network player, which only subclasses can set,
 * and requires subclasses to implement network launching and per-slot shooting.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public abstract class BaseEquipmentController : RecoveryClass
{
    public InventoryInfoItem currentShipItemInfo { get; protected set; }

    public BaseNetworkPlayer currentNetworkPlayer { get; protected set; }

    public abstract void NetworkLaunch(Weapon weapon, Quaternion rotation, float angle, float maxDispersion);
    public abstract void Shoot(int slot);
}
