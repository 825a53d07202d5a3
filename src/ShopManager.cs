/*
 * Singleton catalogue of shop entries set in the Inspector: ships, camos, upgrades, horns, flags,
 * ports and subsystem cost tables. Awake removes ship entries that have no item. The per-ship
 * queries find the ShipShopItem whose item id matches the given ship. They then join the global
 * list with that ship's own entries, or return null when the ship is not listed. Subsystem
 * experience and currency costs scale a base value by the ship's tier.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using UnityEngine;

public class ShopManager : SingletonObject<ShopManager>
{
    public ShipShopItem[] ships;
    public CamoShopItem[] camos;
    public UpgradeShopItem[] upgrades;
    public BaseShopItem[] horns;
    public BaseShopItem[] flags;
    public BaseShopItem[] ports;
    public int[] SubsystemExpCost;
    public ObscuredInt priceGGHard = 3;

    public CurrencyCost priceRename;
    [Space]
    public Color draftColor;
    public float draftBlinkSpeed;

    protected override void Awake()
    {
        base.Awake();

        // Runs before any lookup. Several lambdas below read x.item or s.item.id with no null
        // check and depend on this filtering.
        ships = ships.Where(x => x != null && x.item != null).ToArray();
    }

    /// <summary>
    /// A negative type returns every ship. Otherwise it returns only ships whose class type, cast
    /// to int, equals type, and the cast requires each ship item to be a ShipInventoryItem.
    /// </summary>
    public virtual IEnumerable<ShipShopItem> GetAvailableShips(int type = -1)
    {
        if (type < 0)
        {
            return ships.Where(x => x != null);
        }

        return ships.Where(x => x != null && (int)((ShipInventoryItem)x.item).classType == type);
	}

    /// <summary>
    /// Entries are matched by reference, not by id. Item types other than ships and upgrades return
    /// null.
    /// </summary>
    public virtual CurrencyOffer GetCostItem(InventoryItem item)
    {
        if (item is ShipInventoryItem)
        {
            return ships.FirstOrDefault(s => s.item == item).cost;
        }
        else if (item is UpgradeItem)
        {
            return upgrades.FirstOrDefault(u => u.item == item).cost;
        }

        return null;
    }

    /// <summary>
    /// Default items for the slot come first, each converted with AsWeaponShopItem. Purchasable
    /// weapons whose slot list contains the type follow them.
    /// </summary>
    public virtual IEnumerable<WeaponShopItem> GetAvailableWeapons(InventoryItem ship, SlotTypes type)
    {
        ShipShopItem availableShip = ships.FirstOrDefault(s => s != null && s.item.id == ship.id);
        return availableShip != null
            ? availableShip.defaultItems.Where(w => w.item != null && w.slot == type).Select(x => x.AsWeaponShopItem()).Concat(availableShip.availableWeapons.Where(w => w.item != null && w.slots.Contains(type)))
            : null;
    }

    /// <summary>
    /// Same order as the slot overload (defaults, then purchasable weapons) but with no slot
    /// filter.
    /// </summary>
    public virtual IEnumerable<WeaponShopItem> GetAvailableWeapons(InventoryItem ship)
    {
        ShipShopItem availableShip = ships.FirstOrDefault(s => s.item.id == ship.id);
        if (availableShip != null)
        {
            return availableShip.defaultItems.Where(w => w.item != null)
                .Select(x => x.AsWeaponShopItem())
                .Concat(availableShip.availableWeapons.Where(w => w.item != null));
        }

        return null;
    }

    /// <summary>
    /// Global camos come first, unfiltered. The ship's own enabled camos with an item follow,
    /// sorted by cost.GetOrder().
    /// </summary>
    public virtual IEnumerable<BaseShopItem> GetAvailableCamos(InventoryItem ship)
    {
        var availableShip = ships.FirstOrDefault(s => s.item.id == ship.id);

        return availableShip != null
            ? camos.Concat(availableShip.camos.Where(w => w.item != null && w.isEnabled).OrderBy(x => x.cost.GetOrder())).Select(x => x as BaseShopItem)
            : null;
    }

    /// <summary>
    /// Global horns are included unfiltered. Only the ship-specific horns are checked for an item
    /// and isEnabled.
    /// </summary>
    public virtual IEnumerable<BaseShopItem> GetAvailableHorns(InventoryItem ship)
    {
        ShipShopItem availableShip = ships.FirstOrDefault(s => s.item.id == ship.id);
        return availableShip != null
            ? horns.Concat(availableShip.horns.Where(w => w.item != null && w.isEnabled))
            : null;
    }

    /// <summary>
    /// Both the global and the per-ship flag lists are limited to enabled items of type Flag, with
    /// global entries first.
    /// </summary>
    public virtual IEnumerable<BaseShopItem> GetAvailableFlags(InventoryItem ship)
    {
        ShipShopItem availableShip = ships.FirstOrDefault(s => s.item.id == ship.id);
        return availableShip != null
            ? flags.Where(w => w.item != null && w.item.itemType == ItemTypeEnum.Flag && w.isEnabled).Concat(availableShip.flags.Where(w => w.item != null && w.item.itemType == ItemTypeEnum.Flag && w.isEnabled))
            : null;
    }

    /// <summary>
    /// Same rule as GetAvailableFlags, but it keeps Signal-typed items instead.
    /// </summary>
    public virtual IEnumerable<BaseShopItem> GetAvailableSignalFlags(InventoryItem ship)
    {
        ShipShopItem availableShip = ships.FirstOrDefault(s => s.item.id == ship.id);
        return availableShip != null
            ? flags.Where(w => w.item != null && w.item.itemType == ItemTypeEnum.Signal && w.isEnabled).Concat(availableShip.flags.Where(w => w.item != null && w.item.itemType == ItemTypeEnum.Signal && w.isEnabled))
            : null;
    }

    /// <summary>
    /// The multiplier is k = 1 + (tier - 1) * 0.5, so tier 1 gives 1.0 and tier 3 gives 2.0. A base
    /// of 100 at tier 3 therefore costs 200, and a null ship keeps k = 1. subsystemLevel indexes
    /// SubsystemExpCost directly and must be within its length.
    /// </summary>
    public int GetSubsystemExpCost(int subsystemLevel, ShipInventoryItem ship)
    {
        var k = 1f;
        if (ship != null)
            k = 1f + (ship.tier - 1) * 0.5f;

        return (int)(SubsystemExpCost[subsystemLevel] * k);
    }

    /// <summary>
    /// Finds the upgrade by id, takes its cost for this currency and upgrade count, and applies the
    /// same tier multiplier. For example, a base of 150 at tier 2 gives (int)(150 * 1.5) = 225. An
    /// unknown id logs an error and yields a cost of 0.
    /// </summary>
    public CurrencyCost GetSubsystemCurrencyCost(string upgradeId, CurrencyType currency, int upgradeCount, ShipInventoryItem ship)
    {
        var k = 1f;
        var cost = 0;
        var upgrade = upgrades.FirstOrDefault(u => u.item.id == upgradeId);
        if (upgrade != null)
        {
            cost = (int)upgrade.cost.GetCost(currency, upgradeCount).cost;
        }
        else
        {
            Debug.LogError("upgrade " + upgradeId + "  == null");
        }

        if (ship != null)
            k = 1f + (ship.tier - 1) * 0.5f;

        return new CurrencyCost(currency, (int)(cost * k));
    }

    /// <summary>
    /// Matches on item id with Equals rather than by reference.
    /// </summary>
    public ShipShopItem GetShip(InventoryInfoItem ship)
    {
        return ships.FirstOrDefault(x => x.item.id.Equals(ship.item.id));
    }
}
