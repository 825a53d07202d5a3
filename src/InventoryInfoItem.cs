using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>An item the player owns: a ship with the items fitted on it, or a port.</summary>
public class InventoryInfoItem
{
    public InventoryItem item;
    public ObscuredInt count;
    public ObscuredInt exp;
    public ObscuredBool isUsed;
    public SlotTypes Slot;
    public List<InventoryInfoItem> containsItems = new List<InventoryInfoItem>();

    public InventoryInfoItem(InventoryItem item, int count)
    {
        this.item = item;
        this.count = count;
    }

    public string ItemId
    {
        get { return item.id; }
    }

    public InventoryInfoItem GetInsideItem(InventoryItem inside)
    {
        return containsItems.FirstOrDefault(x => x.item.id == inside.id);
    }

    /// <summary>A ship whose tech upgrades reached the cap of four per subsystem level.</summary>
    public bool IsEliteShip()
    {
        var ship = item as ShipInventoryItem;
        return ship != null && ship.subsystemMaxLevel > 0
            && GetTechUpgradesCount() >= ship.subsystemMaxLevel * 4;
    }

    /// <summary>Sum of the levels of the tech upgrades fitted (the level upgrade not counted).</summary>
    public int GetTechUpgradesCount()
    {
        return containsItems.Where(x => x.item is UpgradeItem && !(x.item is LevelUpgradeItem)).Sum(x => (int)x.count);
    }
}
