/*
 * Item drop that fits its item to one random player ship that lacks it; it is special, so level
 * scaling skips it. GiveReward stores the chosen ship in lastAddedShip, and GetDescription reads
 * it, so GetDescription needs GiveReward to have run first. Horn items also play their sound, and
 * their tooltip carries it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class WeightedLootItem : WeightedLootBase
{
    public InventoryItem item;
    private InventoryInfoItem lastAddedShip;

    /// <summary>
    /// The count is not used; one item is fitted at level 1.
    /// </summary>
    public override void GiveReward(int count)
    {
        // Body items grant nothing.
        if (item.itemType == ItemTypeEnum.Body)
        {
            return;
        }

        var ships = new List<InventoryInfoItem>();
        foreach (var ship in SingletonObject<InventoryManager>.Instance.GetAllPlayerShipsItems())
        {
            if (ship.containsItems.Any(x => x.item.id == item.id))
            {
                continue;
            }

            ships.Add(ship);
        }

        bool alreadyOnEveryShip = false;
        // If every ship already has the item, the first ship is picked only for the description
        // and nothing is added.
        if (ships.Count == 0)
        {
            alreadyOnEveryShip = true;
            ships.Add(SingletonObject<InventoryManager>.Instance.GetAllPlayerShipsItems()[0]);
        }
       
        lastAddedShip = ships.GetRandom();
        Debug.Log(GetDescription());

        if (!alreadyOnEveryShip)
        {
            SingletonObject<InventoryManager>.Instance.AddItemToShip(lastAddedShip.item, item, level: 1);
        }

        if (item.itemType == ItemTypeEnum.Horn)
        {
            SingletonObject<SoundManager>.Instance.PlayOneSourceSound(((HornInventoryItem) item).sound);
        }
    }

    public override Sprite GetIcon()
    {
        return item.GetIcon();
    }

    public override string GetDescription()
    {
        return string.Format(I2.Loc.ScriptLocalization.GetFirstCapital("DropItemForShip"), item.DisplayName, lastAddedShip.item.DisplayName);
    }

    public override string GetInfoDescription()
    {
        // Builds the localization key from the upper-cased item type, so a Horn becomes
        // items/HORN.
        return string.Format(I2.Loc.ScriptLocalization.GetFirstCapital("DropItemInfo"), I2.Loc.ScriptLocalization.GetFirstCapital("items/" + item.itemType.ToString().ToUpper()), item.DisplayName);
    }

    public override string GetName()
    {
        return item.DisplayName;
    }

    public override bool ShowAsSpecial()
    {
        return true;
    }

    public override void InitTooltipForInfo(TooltipStarter tooltip)
    {
        tooltip.text = GetInfoDescription();
        tooltip.isLocalized = false;

        if (item.itemType == ItemTypeEnum.Horn)
        {
            tooltip.sound = ((HornInventoryItem) item).sound;
        }
    }
}
