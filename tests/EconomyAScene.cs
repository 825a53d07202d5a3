/*
 * Builds the scene objects the economy tests need, wiring each component's inspector fields in
 * code. Every builder passes through Add, which creates the GameObject and gives it a
 * RectTransform when ui is true. Add then hands it to EconomyBScene.Add with the setup callback.
 * Child hangs UI sub-objects under a parent so the builders can fill reference fields. The
 * builders are order-sensitive only through what the managers read when they wake, so tests build
 * the clock and currencies before anything that looks them up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Builds the economy scene objects the way the scene wires them.</summary>
public static class EconomyAScene
{
    /// <summary>Adds T to a new object, sets its inspector fields, then wakes it.</summary>
    public static T Add<T>(Action<T> setup = null, string name = null, bool ui = false) where T : Component
    {
        // UI components need a RectTransform from the moment the object is created. When no name
        // is given the object takes the component's type name.
        var go = ui ? new GameObject(name ?? typeof(T).Name, typeof(RectTransform)) : new GameObject(name ?? typeof(T).Name);
        return EconomyBScene.Add(go, setup);
    }

    /// <summary>
    /// Creates a RectTransform child under the parent and returns the added component. The builders
    /// use it to fill icon, text and marker fields.
    /// </summary>
    public static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        // Passing false keeps the child's local position and scale instead of preserving its world
        // placement.
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    public static ServerTiming Clock() => Add<ServerTiming>();

    /// <summary>Soft 100, Hard 50, experience and resources at 0, fake Premium; ranks at 0, 100 and 250 exp.</summary>
    public static CurrencyManager Currencies(int soft = 100, int hard = 50)
    {
        // The ranks are ordered by needed experience, so 120 experience falls between 100 and 250
        // and gives level 1.
        return Add<CurrencyManager>(m =>
        {
            // The three resources carry a conversion rate of 2 hard per unit, which the cosmetics
            // test relies on when buying with a shortfall.
            m.currencies = new List<Currency>
            {
                new Currency(CurrencyType.Soft, soft) { icon = Sprite("soft") },
                new Currency(CurrencyType.Hard, hard) { icon = Sprite("hard") },
                new Currency(CurrencyType.Expirience, 0),
                new Currency(CurrencyType.Premium, 0) { isFake = true },
                new Currency(CurrencyType.Paint, 0) { hardConvertCource = 2f },
                new Currency(CurrencyType.Flag, 0) { hardConvertCource = 2f },
                new Currency(CurrencyType.Horn, 0) { hardConvertCource = 2f },
            };
            m.rankSettings = new List<RankInfo>
            {
                new RankInfo { rankNameTerm = "Sailor", needExpirience = 0 },
                new RankInfo { rankNameTerm = "Mate", needExpirience = 100 },
                new RankInfo { rankNameTerm = "Captain", needExpirience = 250 },
            };
        });
    }

    public static Sprite Sprite(string name)
    {
        // Every call creates its own 4 by 4 sprite, so icon checks made with Assert.Same can tell
        // the currencies apart.
        return UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
    }

    public static T Item<T>(string id, ItemTypeEnum type = ItemTypeEnum.Body, Action<T> setup = null) where T : InventoryItem
    {
        // The item object is named after its id, and the caller's setup runs after id and type are
        // set so it can read or override them.
        return Add<T>(i =>
        {
            i.id = id;
            i.itemType = type;
            setup?.Invoke(i);
        }, id);
    }

    public static UpgradeItem Upgrade(string id, CharacteristicsEnum type, float perLevel)
    {
        // The upgrade gets exactly one characteristic, which grows by perLevel for each count
        // fitted.
        return Item<UpgradeItem>(id, ItemTypeEnum.Upgrade, u => u.values = new[] { new UpgradeInfo { type = type, valuePerCount = perLevel } });
    }

    public static ShipShopItem ShopShip(ShipInventoryItem ship, bool isDefault = false, params DefaultWeaponShopItem[] defaults)
    {
        // The shop ship costs 10 soft. Its weapon, camo, horn and flag lists are empty arrays
        // rather than null.
        return new ShipShopItem
        {
            item = ship,
            isDefault = isDefault,
            cost = new CurrencyOffer { costList = new[] { new CurrencyCost(CurrencyType.Soft, 10) } },
            defaultItems = defaults,
            availableWeapons = new WeaponShopItem[0],
            camos = new CamoShopItem[0],
            horns = new BaseShopItem[0],
            flags = new BaseShopItem[0],
        };
    }

    public static InventoryManager Inventory(params InventoryItem[] catalogue)
    {
        // The catalogue is copied into a new list, so later changes to the params array do not
        // reach the manager.
        return Add<InventoryManager>(m => m.allItems = new List<InventoryItem>(catalogue));
    }

    public static ShopManager Shop(params ShipShopItem[] ships)
    {
        return Add<ShopManager>(s =>
        {
            s.ships = ships;
            s.camos = new CamoShopItem[0];
            s.upgrades = new UpgradeShopItem[0];
            s.horns = new BaseShopItem[0];
            s.flags = new BaseShopItem[0];
            s.ports = new BaseShopItem[0];
            // The exp cost table is indexed by subsystem level. The shop test expects level 1 to
            // cost 400 for a tier 3 ship against this entry of 200.
            s.SubsystemExpCost = new[] { 100, 200, 300, 400, 500 };
        });
    }

    public static CurrencyDrawable Chip()
    {
        // The chip is a UI object whose icon and value children are what Draw writes to.
        return Add<CurrencyDrawable>(d =>
        {
            d.icon = Child<Image>(d, "Icon");
            d.value = Child<Text>(d, "Value");
        }, ui: true);
    }

    /// <summary>An inactive shop row template with its icon, name, selected and lock marks.</summary>
    public static GameObject RowTemplate<T>() where T : BaseItemDrawable
    {
        var go = new GameObject("Row", typeof(RectTransform));
        // The object is deactivated before the row component is added, so the template itself
        // stays hidden while viewers copy it.
        go.SetActive(false);
        var row = go.AddComponent<T>();
        row.icon = Child<Image>(row, "Icon");
        row.nameText = Child<Text>(row, "Name");
        row.selectedMark = Child<RectTransform>(row, "Selected").gameObject;
        row.lockMark = Child<RectTransform>(row, "Lock").gameObject;
        return go;
    }

    /// <summary>Fills the shop window fields every shop viewer has.</summary>
    public static void ShopWindow<T>(BaseShopViewer viewer) where T : BaseItemDrawable
    {
        // Each viewer receives its own fresh row template, content parent, buy buttons and price
        // chip.
        viewer.drawablePrefab = RowTemplate<T>();
        viewer.content = Child<RectTransform>(viewer, "Content");
        viewer.buyButtonsPanel = Child<RectTransform>(viewer, "BuyButtons").gameObject;
        viewer.buyButton = Child<RectTransform>(viewer, "Buy").gameObject;
        viewer.priceDrawable = Chip();
    }
}
