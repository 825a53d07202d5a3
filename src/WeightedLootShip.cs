/*
 * Ship drop that adds the ship to the inventory once and fits it with the default items from the
 * shop's entry for that ship. CanDrop turns false once the player owns the ship, so a table roll
 * passes to a later element. Being special, it is not level scaled.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class WeightedLootShip : WeightedLootBase
{
    [Space] public ShipInventoryItem ship;

    public override void GiveReward(int count)
    {
        var haveShip = SingletonObject<InventoryManager>.Instance.HasItem(ship);

        Debug.Log("Added :" + GetDescription());
        // A ship the player already owns gives nothing more.
        if (!haveShip)
        {
            var item = SingletonObject<InventoryManager>.Instance.AddPlayerItem(ship);
            // Looks up the shop entry by id to get its default loadout.
            var shipItem = SingletonObject<ShopManager>.Instance.GetAvailableShips().FirstOrDefault(x => x.item.id.Equals(ship.id));
            foreach (var def in shipItem.GetDefaultItems())
            {
                InventoryInfoItem inventoryItem = SingletonObject<InventoryManager>.Instance.AddItemToShip(item.item, def.item);
                // Default items are marked as in use, and weapons also take their slot from the
                // default.
                inventoryItem.isUsed = true;
                if (def.item is Weapon)
                {
                    inventoryItem.Slot = def.slot;
                }
            }
        }
    }

    public override Sprite GetIcon()
    {
        return ship.GetIcon();
    }

    public override string GetName()
    {
        return ship.DisplayName;
    }

    public override string GetDescription()
    {
        return GetName();
    }

    public override string GetInfoDescription()
    {
        // The key has the form items/ plus the ship's name plus _desc.
        return I2.Loc.ScriptLocalization.GetFirstCapital("items/" + ship.name + "_desc");
    }

    public override void InitTooltipForInfo(TooltipStarter tooltip)
    {
        tooltip.text = GetInfoDescription();
        tooltip.isLocalized = false;
    }

    public override bool ShowAsSpecial()
    {
        return true;
    }

    public override bool CanDrop()
    {
        return !SingletonObject<InventoryManager>.Instance.HasItem(ship);
    }
}
