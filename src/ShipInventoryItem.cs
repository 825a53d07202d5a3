/*
 * Describes a ship item whose characteristics start from a base table and are scaled by the
 * player's installed upgrades. GetValueCharacteristics resolves one value, using a given inventory
 * record or else the player's own, and Init caches every base characteristic through it. The level
 * methods read the player's record and baseUpgrade to judge subsystem progress.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShipInventoryItem : InventoryItem, ICharacteristicsItem
{
    public ShipClassEnum classType;
    public int tier = 1;
    public NationEnum nation;
    public int subsystemMaxLevel;

    /// <summary>
    /// Defaults for a new asset; a characteristic absent here reads as base 0 and is not cached by
    /// Init.
    /// </summary>
    [Space(10)] public CharacteristicsInfo[] baseСharacteristics =
    {
        new CharacteristicsInfo(CharacteristicsEnum.Armor, 10000),
        new CharacteristicsInfo(CharacteristicsEnum.Speed, 40),
        new CharacteristicsInfo(CharacteristicsEnum.Maneuverability, 4),
        new CharacteristicsInfo(CharacteristicsEnum.ManeuverSpeed, 40),
        new CharacteristicsInfo(CharacteristicsEnum.RadarRadius, 10000),
        new CharacteristicsInfo(CharacteristicsEnum.Size, 150),
    };
    
    public bool premium;

    public Dictionary<CharacteristicsEnum, float> CachedCharacteristics { get; protected set; }

    public CharacteristicsInfo[] BaseCharacteristics
    {
        get { return baseСharacteristics; }
        set { baseСharacteristics = value; }
    }

    public int GetBaseValueCharacteristics(CharacteristicsEnum type)
    {
        // The first matching entry wins; an absent type gives 0.
        var info = BaseCharacteristics.FirstOrDefault(t => t.type == type);
        if (info != null)
            return info.value;

        return 0;
    }

    /// <summary>
    /// With no record, the bare base value is returned. Special types are summed from contents,
    /// weapon types come from the main cannon, and the rest are base × (1 + upgrade bonus), e.g.
    /// Armor 10000 with a 0.15 bonus gives 11500.
    /// </summary>
    public float GetValueCharacteristics(CharacteristicsEnum type, InventoryInfoItem itemInfo = null, UpgradeItem upgrade = null, int levelDelta = 0)
    {
        var item = itemInfo;
        if (item == null)
        {
            item = SingletonObject<InventoryManager>.Instance.GetPlayerInfoItem(this);
        }
        if (item == null)
        {
            return GetBaseValueCharacteristics(type);
        }

        // Counts installed upgrade items by their stack counts, not by distinct entries.
        if (type == CharacteristicsEnum.TechUpgradeCount)
        {
            return item.containsItems.Where(i => i.item.itemType == ItemTypeEnum.Upgrade).Sum(i => (int)i.count);
        }

        if (type == CharacteristicsEnum.RewardExpBonus || type == CharacteristicsEnum.RewardSoftBonus)
        {
            // Starts at 1 and adds each used flag's value, so a ship with no used flags gives 1.
            var value = 1f;
            foreach (var inside in item.containsItems)
            {
                if (inside.isUsed && inside.item is FlagInventoryItem flag)
                {
                    value += flag.GetValue(type, 1); 
                }
            }

            return value;
        }

        if (type.IsWeapon())
        {
            Weapon weapon = null;
            // The lookup source follows the itemInfo argument, not the record found above.
            if (itemInfo == null)
            {
                weapon = SingletonObject<InventoryManager>.Instance.GetUseEquipmentFromShip(this, EquipmentTypes.MainCannon) as Weapon;
            }
            else
            {
                weapon = SingletonObject<InventoryManager>.Instance.GetUseEquipmentFromItem(itemInfo, EquipmentTypes.MainCannon) as Weapon;
            }
            if (weapon != null)
            {
                return weapon.GetValueCharacteristics(type, null, upgrade, levelDelta);
            }
        }
        else
        {
            var baseValue = GetBaseValueCharacteristics(type);
            if (itemInfo == null)
            {
                return baseValue * (1f + SingletonObject<InventoryManager>.Instance.GetUpgradeValueFromShip(this, type, upgrade, levelDelta));
            }
            else
            {
                return baseValue * (1f + SingletonObject<InventoryManager>.Instance.GetUpgradeValueFromInventoryItem(itemInfo, type, upgrade, levelDelta));
            }
        }

        // Reached only for a weapon type when no main cannon weapon is found.
        return 0;
    }

    public virtual void Init(InventoryInfoItem itemInfo)
    {
        // Dictionary.Add throws if the base table lists the same type twice.
        CachedCharacteristics = new Dictionary<CharacteristicsEnum, float>();
        foreach (var characteristicsInfo in baseСharacteristics)
        {
            CachedCharacteristics.Add(characteristicsInfo.type, GetValueCharacteristics(characteristicsInfo.type, itemInfo));
        }
    }
    
    public bool IsLevelUp()
    {
        var infoItem = SingletonObject<InventoryManager>.Instance.GetPlayerInfoItem(this);
        if (infoItem != null)
        {
            var shipItem = (ShipInventoryItem) infoItem.item;
            var currentTechSystemLevel = SingletonObject<InventoryManager>.Instance.GetTechUpgradesInShip(shipItem);
            // The cap is four times subsystemMaxLevel: with 5, reaching 20 tech upgrades blocks
            // any level-up.
            if (currentTechSystemLevel >= shipItem.subsystemMaxLevel * 4)
            {
                return false;
            }
            // Otherwise true once the record's exp meets the cost for the current tech upgrade
            // count.
            var needExp = SingletonObject<ShopManager>.Instance.GetSubsystemExpCost(currentTechSystemLevel, this);
            var exp = infoItem.exp;
            return exp >= needExp;
        }
        return false;
    }

    public int GetProgressLevel()
    {
        var infoItem = SingletonObject<InventoryManager>.Instance.GetPlayerInfoItem(this);
        // Gives 99 when the player has no record or no base upgrade is set, and 0 when the record
        // holds none of that upgrade.
        if (infoItem != null && baseUpgrade != null)
        {
            var upgradeItem = infoItem.GetInsideItem(baseUpgrade);
            if (upgradeItem != null)
            {
                return (int)upgradeItem.count;
            }
            return 0;
        }
        return 99;
    }

    /// <summary>
    /// Sums subsystemLevel over the first CurLevel entries of baseUpgrade.levels; CurLevel 3 adds
    /// levels[2], [1] and [0], and 0 or less gives 0 without reading baseUpgrade.
    /// </summary>
    public int GetNeedSubsystemCountBeforeCurrentLevel(int CurLevel)
    {
        var requiredSubsystemsCount = 0;
        for (var j = CurLevel; j >= 0; j--)
        {
            if (j - 1 >= 0)
                requiredSubsystemsCount += (int)baseUpgrade.levels[j - 1].subsystemLevel;
        }

        return requiredSubsystemsCount;
    }
    
    public LevelUpgradeItem baseUpgrade;
    public ShipEffect shipEffect;
}
