/*
 * Keeps the item catalogue and the player's owned items as a tree of InventoryInfoItem records.
 * Ships and ports sit at the top level, and the items fitted on a ship are in its containsItems.
 * Records are matched to catalogue items by id. Every change saves the whole tree, plus the chosen
 * ship id, to PlayerPrefs as JSON. Awake loads that JSON back against allItems, so the catalogue
 * must already be filled in. Start seeds the default ships on a first run, and it relies on
 * ShopManager for that. The query methods derive levels, upgrade bonuses and spec counts from the
 * owned ships, with 0 or null when a ship is not owned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The item catalogue and the player's own items: ships with the items fitted on them, and ports.
/// The player's items are saved to PlayerPrefs as JSON and loaded back in Awake.
/// </summary>
public class InventoryManager : SingletonObject<InventoryManager>
{
    public const string PlayerItemsKey = "playerItems";

    [Serializable]
    public class BranchInfo
    {
        public int index;
    }

    [Serializable]
    public class WeaponTypeInfo
    {
        public EquipmentTypes equipmentTypes;
        public Sprite icon;
    }

    public List<InventoryItem> allItems = new List<InventoryItem>();
    public List<BranchInfo> branches = new List<BranchInfo>();
    public WeaponTypeInfo[] weaponTypes;

    /// <summary>
    /// One record per distinct item id. The count field holds duplicates, and fitted items nest
    /// inside each ship's record.
    /// </summary>
    protected List<InventoryInfoItem> playerItems = new List<InventoryInfoItem>();
    /// <summary>
    /// Can be null or an id that matches nothing, in which case the first owned ship counts as
    /// current.
    /// </summary>
    protected string currentShipId;

    protected override void Awake()
    {
        base.Awake();
        LoadPlayerItems();
    }

    protected virtual void Start()
    {
        // A new player gets the shop's default ships with their default items fitted.
        if (GetAllPlayerShipsItems().Count == 0 && SingletonObject<ShopManager>.Instance != null)
        {
            foreach (var shopShip in SingletonObject<ShopManager>.Instance.ships.Where(s => s.isDefault))
            {
                var ship = AddPlayerItem(shopShip.item);
                foreach (var def in shopShip.GetDefaultItems())
                {
                    var fitted = AddItemToShip(ship.item, def.item);
                    fitted.isUsed = true;
                    // Each default item is marked in use and placed in the slot the shop lists for
                    // it.
                    fitted.Slot = def.slot;
                }
            }
            SavePlayerItems();
        }
    }

    public InventoryInfoItem AddPlayerItem(InventoryItem item)
    {
        // Matching is by id, so buying the same item twice gives one record with a count of 2.
        var info = GetPlayerInfoItem(item);
        if (info != null)
        {
            info.count += 1;
        }
        else
        {
            info = new InventoryInfoItem(item, 1);
            playerItems.Add(info);
        }
        SavePlayerItems();
        return info;
    }

    /// <summary>
    /// Fits the item on an owned ship; an item already fitted gains count. Every caller fits at
    /// level 1, the level a fitted item starts at, so level adds nothing here.
    /// </summary>
    public InventoryInfoItem AddItemToShip(InventoryItem ship, InventoryItem item, int count = 1, int level = 1)
    {
        // The ship must already be owned. Each fitted item is kept once per ship, and more of it
        // only raises that record's count.
        var shipInfo = GetPlayerInfoItem(ship);
        var inside = shipInfo.GetInsideItem(item);
        if (inside != null)
        {
            inside.count += count;
        }
        else
        {
            inside = new InventoryInfoItem(item, count);
            shipInfo.containsItems.Add(inside);
        }
        SavePlayerItems();
        return inside;
    }

    public bool HasItem(InventoryItem item)
    {
        return GetPlayerInfoItem(item) != null;
    }

    public InventoryInfoItem GetPlayerInfoItem(InventoryItem item)
    {
        // Comparing ids rather than references lets records rebuilt from JSON match the catalogue
        // objects.
        return item == null ? null : playerItems.FirstOrDefault(x => x.item.id == item.id);
    }

    public List<InventoryInfoItem> GetAllPlayerShipsItems()
    {
        return playerItems.Where(x => x.item is ShipInventoryItem).ToList();
    }

    public List<InventoryInfoItem> GetAllPlayerPorts()
    {
        return playerItems.Where(x => x.item is PortItem).ToList();
    }

    /// <summary>The chosen owned ship, else the first owned ship.</summary>
    public InventoryInfoItem GetPlayerCurrentShipInfoItem()
    {
        var ships = GetAllPlayerShipsItems();
        // Returns null when no ship is owned.
        return ships.FirstOrDefault(x => x.item.id == currentShipId) ?? ships.FirstOrDefault();
    }

    public ShipInventoryItem GetCurrentShip()
    {
        var info = GetPlayerCurrentShipInfoItem();
        return info == null ? null : (ShipInventoryItem)info.item;
    }

    public void SetCurrentShip(InventoryItem ship)
    {
        // The id is saved at once, so the choice is kept across sessions.
        currentShipId = ship.id;
        SavePlayerItems();
    }

    public InventoryInfoItem GetUpgradeInShip(InventoryItem ship, InventoryItem upgrade)
    {
        var shipInfo = GetPlayerInfoItem(ship);
        return shipInfo == null ? null : shipInfo.GetInsideItem(upgrade);
    }

    /// <summary>Level of the current ship: the count of its level upgrade.</summary>
    public int GetLevelUpgradesInCurrentShip()
    {
        var info = GetPlayerCurrentShipInfoItem();
        if (info == null)
        {
            return 0;
        }
        // The ship's level is the count of its baseUpgrade record. For example, three of them
        // fitted means level 3, and a ship without that upgrade is level 0.
        var levelUpgrade = ((ShipInventoryItem)info.item).baseUpgrade;
        var inside = levelUpgrade == null ? null : info.GetInsideItem(levelUpgrade);
        return inside == null ? 0 : (int)inside.count;
    }

    public int GetTechUpgradesInShip(ShipInventoryItem ship)
    {
        var info = GetPlayerInfoItem(ship);
        return info == null ? 0 : info.GetTechUpgradesCount();
    }

    /// <summary>Tech upgrades on the owned ships of the branch.</summary>
    public int GetSpecForBranch(int branchIndex)
    {
        var shop = SingletonObject<ShopManager>.Instance;
        return GetAllPlayerShipsItems()
            .Where(s => shop.ships.Any(x => x.branchId == branchIndex && x.item.id == s.item.id))
            .Sum(s => s.GetTechUpgradesCount());
    }

    /// <summary>Tech upgrades on the owned ships of the class the spec currency stands for.</summary>
    public int GetSpecUpgradesInClass(CurrencyType spec)
    {
        // SpecDestroyer maps to Type1 and SpecCruiser to Type2. Any other currency, not only a
        // third spec type, maps to Type3.
        ShipClassEnum classType = spec == CurrencyType.SpecDestroyer ? ShipClassEnum.Type1
            : spec == CurrencyType.SpecCruiser ? ShipClassEnum.Type2 : ShipClassEnum.Type3;
        return GetAllPlayerShipsItems()
            .Where(s => ((ShipInventoryItem)s.item).classType == classType)
            .Sum(s => s.GetTechUpgradesCount());
    }

    public float GetUpgradeValueFromShip(ShipInventoryItem ship, CharacteristicsEnum type, UpgradeItem upgrade = null, int levelDelta = 0)
    {
        var info = GetPlayerInfoItem(ship);
        return info == null ? 0f : GetUpgradeValueFromInventoryItem(info, type, upgrade, levelDelta);
    }

    /// <summary>
    /// Summed bonus of the fitted upgrades and used flags for the characteristic; levelDelta
    /// previews the given upgrade that many levels higher.
    /// </summary>
    public float GetUpgradeValueFromInventoryItem(InventoryInfoItem itemInfo, CharacteristicsEnum type, UpgradeItem upgrade = null, int levelDelta = 0)
    {
        float value = 0f;
        bool upgradeFitted = false;
        // Only the ship's direct fitted items are read. Upgrades count at every fitted level,
        // while flags count at level 1 and only while in use.
        foreach (var inside in itemInfo.containsItems)
        {
            var upgradeItem = inside.item as UpgradeItem;
            if (upgradeItem != null)
            {
                int count = inside.count;
                if (upgrade != null && upgradeItem.id == upgrade.id)
                {
                    // Worked example: an upgrade fitted 3 times with a levelDelta of 1 is valued
                    // at level 4, which previews the next purchase.
                    count += levelDelta;
                    upgradeFitted = true;
                }
                value += upgradeItem.GetValue(type, count);
            }
            else if (inside.isUsed && inside.item is FlagInventoryItem flag)
            {
                value += flag.GetValue(type, 1);
            }
        }
        // When the previewed upgrade is not fitted yet, it is valued at levelDelta alone, as if
        // bought from level 0.
        if (upgrade != null && !upgradeFitted)
        {
            value += upgrade.GetValue(type, levelDelta);
        }
        return value;
    }

    public Equipment GetUseEquipmentFromItem(InventoryInfoItem itemInfo, EquipmentTypes type)
    {
        // Returns the first fitted item of that equipment type that is in use. Items that are not
        // in use are ignored.
        var inside = itemInfo.containsItems.FirstOrDefault(x => x.isUsed && x.item is Equipment e && e.equipmentType == type);
        return inside == null ? null : (Equipment)inside.item;
    }

    public Equipment GetUseEquipmentFromShip(ShipInventoryItem ship, EquipmentTypes type)
    {
        var info = GetPlayerInfoItem(ship);
        return info == null ? null : GetUseEquipmentFromItem(info, type);
    }

    public void SavePlayerItems()
    {
        // The save holds the current ship id, written as an empty string when none is chosen, and
        // the nested item tree built by ToJson.
        var data = new Dictionary<string, object>
        {
            { "current", currentShipId ?? string.Empty },
            { "items", playerItems.Select(ToJson).ToList() },
        };
        PlayerPrefs.SetString(PlayerItemsKey, MiniJson.Json.Serialize(data));
    }

    protected void LoadPlayerItems()
    {
        // The list is reset first, so a missing save leaves an empty inventory and does not keep
        // what was there before.
        playerItems = new List<InventoryInfoItem>();
        string json = PlayerPrefs.GetString(PlayerItemsKey, string.Empty);
        if (string.IsNullOrEmpty(json))
        {
            return;
        }
        var data = (Dictionary<string, object>)MiniJson.Json.Deserialize(json);
        // An empty saved id matches no ship, so GetPlayerCurrentShipInfoItem falls back to the
        // first owned ship.
        currentShipId = data["current"] as string;
        playerItems = FromJson((List<object>)data["items"]);
    }

    private static Dictionary<string, object> ToJson(InventoryInfoItem info)
    {
        // Each record stores its id, count, exp, used flag, slot as an int, and its fitted items
        // written recursively in the same shape.
        return new Dictionary<string, object>
        {
            { "id", info.item.id },
            { "count", (int)info.count },
            { "exp", (int)info.exp },
            { "used", (bool)info.isUsed },
            { "slot", (int)info.Slot },
            { "items", info.containsItems.Select(ToJson).ToList() },
        };
    }

    /// <summary>Rebuilds the records; ids no longer in the catalogue are dropped.</summary>
    private List<InventoryInfoItem> FromJson(List<object> list)
    {
        var result = new List<InventoryInfoItem>();
        foreach (Dictionary<string, object> entry in list)
        {
            var item = allItems.FirstOrDefault(x => x.id == entry["id"] as string);
            if (item == null)
            {
                // Skipping an unknown id also drops every item fitted inside it.
                continue;
            }
            // Convert accepts whichever numeric or boolean type the JSON parser returns, where a
            // direct cast needs the exact boxed type.
            var info = new InventoryInfoItem(item, Convert.ToInt32(entry["count"]));
            info.exp = Convert.ToInt32(entry["exp"]);
            info.isUsed = Convert.ToBoolean(entry["used"]);
            info.Slot = (SlotTypes)Convert.ToInt32(entry["slot"]);
            // Fitted items are rebuilt recursively, so their unknown ids are dropped in the same
            // way.
            info.containsItems = FromJson((List<object>)entry["items"]);
            result.Add(info);
        }
        return result;
    }
}
