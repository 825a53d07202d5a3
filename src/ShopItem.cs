/*
 * Defines the serializable shop catalog entries: a base entry with price, purchase and
 * availability fields, plus camo, ship, weapon, default-weapon and upgrade entries built on it.
 * BaseShopItem.IsLocalLocked checks the price list's requirements against the player's level, ship
 * upgrades and specialization counts, read from the CurrencyManager and InventoryManager
 * singletons. Ship entries group their default items, purchasable weapons, camos, horns and flags,
 * and look up branch data by id. Conversions between default and weapon entries build new objects
 * but keep the same item references.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary> Первоначальное наполнение магазина. Соответствует базе данных </summary>
[Serializable]
public class BaseShopItem
{
    public InventoryItem item;
    public CurrencyOffer cost;
    public IAPItem iap;
    public bool isDefault;
    public bool isFromChest;

    public bool isEnabled = true;
    
    // Возвращает true если прайс-лист содержит условия, но игрок их не удовлетворяет
    public bool IsLocalLocked()
    {
        // Starts true and is ANDed with each requirement that is present, so one unmet requirement
        // locks the item. For example, a Level cost of 10 against player level 7 makes it false,
        // and the method returns true. A null cost, or one without requirements, returns false.
        bool enabled = true;

        if (cost != null && cost.HaveRequirements())
        {
            // Если есть информация о стоимости в уровнях
            if (cost.GetCost(CurrencyType.Level) != null)
            {
                int lvlCost = (int)cost.GetCost(CurrencyType.Level).cost;
                int playerLVL = SingletonObject<CurrencyManager>.Instance.CurrentLevel;

                enabled = enabled && lvlCost <= playerLVL;
            }

            // Если есть информация о стоимости в апгрейдах на колабль
            if (cost.GetCost(CurrencyType.ShipLevel) != null)
            {
                int shipLvlCost = (int)cost.GetCost(CurrencyType.ShipLevel).cost;

                int currentShipLevel = SingletonObject<InventoryManager>.Instance.GetLevelUpgradesInCurrentShip();

                enabled = enabled && shipLvlCost <= currentShipLevel;
            }

            // Если флаг specialization есть, то берем данные из spec данных в инвентаре, в ветке 
            if (cost.GetCost(CurrencyType.Specialization) != null)
            {
                // The Specialization requirement is read through the ship fields, so it applies to
                // ShipShopItem entries; the spec count is looked up for the branch's start id.
                var ship = (ShipShopItem)this; // Определяем ветку корабля

                int specCost = (int)cost.GetCost(CurrencyType.Specialization).cost; // требование в специализациях
                int shipSpec = SingletonObject<InventoryManager>.Instance.GetSpecForBranch(ship.branchId == ship.branchStartId ? ship.branchId : ship.branchStartId);

                enabled = enabled && specCost <= shipSpec;
            }

            if (cost.GetCost(CurrencyType.SpecDestroyer) != null)
            {
                int currcost = (int)cost.GetCost(CurrencyType.SpecDestroyer).cost;

                // Each ship-class requirement is compared with the number of spec upgrades the
                // inventory reports for that same class.
                int upgradesInClass = SingletonObject<InventoryManager>.Instance.GetSpecUpgradesInClass(CurrencyType.SpecDestroyer);

                enabled = enabled && currcost <= upgradesInClass;
            }

            if (cost.GetCost(CurrencyType.SpecCruiser) != null)
            {
                int currcost = (int)cost.GetCost(CurrencyType.SpecCruiser).cost;

                int upgradesInClass = SingletonObject<InventoryManager>.Instance.GetSpecUpgradesInClass(CurrencyType.SpecCruiser);

                enabled = enabled && currcost <= upgradesInClass;
            }

            if (cost.GetCost(CurrencyType.SpecBattleship) != null)
            {
                int currcost = (int)cost.GetCost(CurrencyType.SpecBattleship).cost;

                int upgradesInClass = SingletonObject<InventoryManager>.Instance.GetSpecUpgradesInClass(CurrencyType.SpecBattleship);
                enabled = enabled && currcost <= upgradesInClass;
            }
        }

        return !enabled;
    }
}

// Соответствует базе данных
[Serializable]
public class CamoShopItem : BaseShopItem
{
    // Скопирует класс и переопределит стоимость чтобы не переопределять ссылки
    public CamoShopItem(CamoShopItem camoShopItem)
    {
        // Item and iap keep the same references as the source, while cost gets a new
        // CurrencyOffer, so changing this copy's price leaves the source's price unchanged.
        item        = camoShopItem.item;
        isDefault   = camoShopItem.isDefault;
        iap         = camoShopItem.iap;
        isEnabled   = camoShopItem.isEnabled;
        cost        = new CurrencyOffer(camoShopItem.cost);
    }

    public CamoShopItem()
    {
    }
}

// Соответствует базе данных
[Serializable]
public class ShipShopItem : BaseShopItem
{
    [Space(10)]
    public int branchId;
    public int branchStartId;
    public float branchPosition;

    public DefaultWeaponShopItem[] defaultItems; // Предметы используемые по умолчанию при покупке корабля
    public WeaponShopItem[] availableWeapons;    // Предметы доступные к покупке после его покупки
    public CamoShopItem[] camos;                 // Камуфляжи
    public BaseShopItem[] horns;                 // Горны
    public BaseShopItem[] flags;                 // Флаги

    public DefaultWeaponShopItem[] GetDefaultItems()
    {
        // Returns the configured defaults followed by every camo that is both enabled and default;
        // camos are wrapped by the BaseShopItem constructor, so their slot stays SlotTypes.any.
        return defaultItems.Concat(camos.Where(x => x.isEnabled && x.isDefault).Select(x => new DefaultWeaponShopItem(x))).ToArray();
    }

    public InventoryManager.BranchInfo GetRequestedBranchInfo()
    {
        // Yields null when no branch has an index equal to branchStartId.
        return SingletonObject<InventoryManager>.Instance.branches.FirstOrDefault(x => x.index == branchStartId);
    }

    public InventoryManager.BranchInfo GetMyBranchInfo()
    {
        return SingletonObject<InventoryManager>.Instance.branches.FirstOrDefault(x => x.index == branchId);
    }

    public bool IsNew(ShipShopItem ship)
    {
        bool result = false;
        // True only when this ship starts from the given ship's branch and its Specialization
        // requirement exactly equals the player's current spec for that branch. For example, a
        // requirement of 3 with spec 3 gives true, but spec 4 gives false.
        if (branchStartId == ship.branchId)
        {
            int currentUserSpecForBranch = SingletonObject<InventoryManager>.Instance.GetSpecForBranch(branchStartId);
            CurrencyCost cur = cost.GetCost(CurrencyType.Specialization);
            
            if (cur != null)
            {
                result = ((int)cur.cost) == currentUserSpecForBranch;
            }
        }
        return result;
    }
}

// Соответствует базе данных
[Serializable]
public class DefaultWeaponShopItem
{
    public InventoryItem item;
    public SlotTypes slot = SlotTypes.any;

    public DefaultWeaponShopItem()
    {
    }

    public DefaultWeaponShopItem(BaseShopItem i)
    {
        this.item = i.item;
    }

    public DefaultWeaponShopItem(WeaponShopItem i)
    {
        this.item = i.item;
        // Uses the first slot only, so slots must contain at least one entry.
        this.slot = i.slots[0];
    }

    public WeaponShopItem AsWeaponShopItem()
    {
        // Builds a free offer, a single Soft cost of 0, with this entry's one slot as the only
        // slot.
        return new WeaponShopItem
        {
            cost = new CurrencyOffer
            {
                costList = new[] { new CurrencyCost(CurrencyType.Soft, 0) }
            },
            item = this.item,
            slots = new []{ this.slot },
            isEnabled = true,
        };
    }
}

// Соответствует базе данных
[Serializable]
public class UpgradeShopItem : BaseShopItem
{
    public UpgradeTimeCost[] upgradeTimeCost;

    public UpgradeTimeCost GetUpgradeCost(int count)
    {
        // The count is a zero-based index: with three entries, counts 0 to 2 return an entry and 3
        // or more return null.
        return upgradeTimeCost.Length <= count ? null : upgradeTimeCost[count];
    }
}

// Соответствует базе данных
[Serializable]
public class WeaponShopItem : BaseShopItem
{
    public SlotTypes[] slots; // Вооружение позиционирую через фидбэк на месте ожидаемого слота

    public WeaponShopItem()
    {
    }

    public WeaponShopItem(BaseShopItem item)
    {
        this.isDefault = item.isDefault;
        this.isEnabled = item.isEnabled;
        this.item = item.item;
        // Unlike the camo copy, the cost object is shared with the source entry.
        cost = item.cost;
        iap = item.iap;
    }
}
