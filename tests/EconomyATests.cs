/*
 * Runs the economy code on real scene objects built with the EconomyAScene helpers. The tests
 * cover balances and ranks, premium time, cost offers, loot tables, the shop catalogue, ship
 * characteristics, saving, A/B grouping, renaming and the shop windows. Most tests build the clock
 * first and the currency manager next, then the managers the case needs. They call Engine.Step
 * where those managers must finish starting before the assertions. Several tests call Engine.Reset
 * and then rebuild objects with fresh or zero inspector values, asserting that stored values come
 * back in place of those inspector values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;
using static EconomyAScene;

public class EconomyATests : EngineTest
{
    [Fact]
    public void E1_Balances_SpendLowersAndSaves()
    {
        // The clock is built first because premium and save timing are read from it by the
        // managers created after it.
        Clock();
        var manager = Currencies(soft: 100);
        // The save manager is pointed at the currency object so that its data also goes into the
        // merged cloud save checked below.
        Add<JsonSaveLoadManager>(s => s.additionalSerizableObjects = new[] { manager.gameObject });
        var events = new List<(CurrencyType, int)>();
        // The handler records every balance change with the new total, not the delta.
        manager.eventCurrencyValueChange += (t, v) => events.Add((t, v));

        manager.AddCurrencyValue(CurrencyType.Soft, 50);
        manager.SpendCurrencyCost(new CurrencyCost(CurrencyType.Soft, 30));

        Assert.Equal(120, (int)manager.GetCurrency(CurrencyType.Soft).Value);
        // Adding 50 to 100 reports 150, and spending 30 reports 120. One event fires per call, in
        // call order.
        Assert.Equal(new[] { (CurrencyType.Soft, 150), (CurrencyType.Soft, 120) }, events);
        // The cost check is inclusive: exactly the balance of 120 passes and 121 fails.
        Assert.True(manager.HaveMoneyForCost(CurrencyType.Soft, 120));
        Assert.False(manager.HaveMoneyForCost(new CurrencyCost(CurrencyType.Soft, 121)));
        Assert.Contains("\"Soft\"", ObscuredPrefs.GetString(CurrencyManager.CurrencysKey, ""));
        Assert.Contains("CurrencyManager", CloudSave.Read(BralaVik.SaveCloud.CloudSaveManager.SaveName));

        Engine.Reset();
        Clock();
        // The starting soft is 0 here, so reading 120 proves the balance came from storage and not
        // from the inspector list.
        var reloaded = Currencies(soft: 0);
        Assert.Equal(120, (int)reloaded.GetCurrency(CurrencyType.Soft).Value);
    }

    [Fact]
    public void E1_Balances_MissingCurrencyAndOverspend()
    {
        Clock();
        var manager = Currencies(soft: 10);

        // FreeSpin is not in the currency list. A zero cost for it still fails the check, adding
        // to it is ignored, and GetCurrency returns null.
        Assert.False(manager.HaveMoneyForCost(CurrencyType.FreeSpin, 0));
        manager.AddCurrencyValue(CurrencyType.FreeSpin, 5);
        Assert.Null(manager.GetCurrency(CurrencyType.FreeSpin));

        // Spending 25 from 10 does not go negative: the balance stops at 0.
        manager.SpendCurrencyValue(CurrencyType.Soft, 25);
        Assert.Equal(0, (int)manager.GetCurrency(CurrencyType.Soft).Value);
    }

    [Fact]
    public void E2_Rank_LevelFromExperience()
    {
        Clock();
        var manager = Currencies();
        Assert.Equal(0, manager.CurrentLevel);

        manager.AddCurrencyValue(CurrencyType.Expirience, 120);
        // With 120 experience the player is past Mate at 100 but short of Captain at 250. MaxLevel
        // is the last index of the three ranks.
        Assert.Equal(1, manager.CurrentLevel);
        Assert.Equal(2, manager.MaxLevel);
        Assert.Equal("Mate", manager.GetRankInfo().rankNameTerm);
        Assert.Equal("Captain", manager.GetNextRankInfo().rankNameTerm);

        manager.AddCurrencyValue(CurrencyType.Expirience, 500);
        // At 620 experience the last rank is reached, and GetNextRankInfo keeps returning the top
        // rank rather than running past the list.
        Assert.True(manager.isMaxLevel);
        Assert.Equal("Captain", manager.GetNextRankInfo().rankNameTerm);

        var row = Add<ExpLevelUI>(ui =>
        {
            ui.level = Child<Text>(ui, "Level");
            ui.desc = Child<Text>(ui, "Desc");
            ui.arrow = Child<Image>(ui, "Arrow");
            ui.learnedColor = Color.green;
            ui.defaultColor = Color.black;
        }, ui: true);
        var rank = manager.GetRankInfo(1);
        // The third argument marks the rank as learned because the current level 2 is at least 1,
        // which colours the arrow with learnedColor.
        row.Draw(1, rank.RankName, manager.CurrentLevel >= 1);
        Assert.Equal("1", row.level.text);
        Assert.Equal(rank.RankName, row.desc.text);
        Assert.Equal(Color.green, row.arrow.color);
    }

    [Fact]
    public void E3_Premium_ActivateExtendExpire()
    {
        Clock();
        var manager = Currencies();
        var events = new List<bool>();
        manager.eventPremiumChange += start => events.Add(start);

        // The reward grants two premium days and turns premium on. The extra Premium currency
        // below adds one more day to the running period.
        Add<PremiumReward>(r => r.dayCount = 2).CompleteReward();
        Assert.True(manager.PremiumIsActive);
        manager.AddCurrencyValue(CurrencyType.Premium, 1);
        Assert.Equal(3, manager.premiumDaysCount);
        // Only the first activation raises the event. Extending with another day does not raise it
        // again.
        Assert.Equal(new[] { true }, events);
        // The remaining time is just under three days because a little real time passes between
        // activation and the read.
        Assert.InRange(manager.PremiumLeft.TotalDays, 2.99, 3.0);

        // Advancing the test clock past the three days expires premium and clears the day count on
        // the next read.
        TimeServer.Advance(TimeSpan.FromDays(3.5));
        Assert.False(manager.PremiumIsActive);
        Assert.Equal(0, manager.premiumDaysCount);

        manager.ActivatePremium(5);
        manager.StopPremium();
        Assert.False(manager.PremiumIsActive);
        // ActivatePremium raises true again after the expiry, and StopPremium raises false.
        Assert.Equal(new[] { true, true, false }, events);
    }

    [Fact]
    public void E3_Premium_ShipVipSlotFollowsPremium()
    {
        Clock();
        var manager = Currencies();
        var vip = new ShipSlot(3) { isVIP = true };
        // An ordinary slot is open from the start. The VIP slot opens only while premium is
        // active.
        Assert.True(new ShipSlot(0).isUnlocked());
        Assert.False(vip.isUnlocked());
        manager.ActivatePremium(1);
        Assert.True(vip.isUnlocked());

        Engine.Reset();
        var clock = Clock();
        Currencies();
        // After the reset premium is read back from storage, so the same VIP slot stays open.
        Assert.True(vip.isUnlocked());
        clock.isInitilized = false;
        // Marking the clock as not initialized closes the VIP slot even with premium stored, so
        // the slot check depends on the clock being ready.
        Assert.False(vip.isUnlocked());
    }

    [Fact]
    public void E5_CurrencyChips_DrawFadeRestore()
    {
        Clock();
        var manager = Currencies();
        var chip = Add<CurrencyDrawable>(d =>
        {
            d.icon = Child<Image>(d, "Icon");
            d.value = Child<Text>(d, "Value");
        }, ui: true);

        // The chip shows the cost as text and takes the icon sprite from the matching currency's
        // entry in the manager.
        chip.Draw(new CurrencyCost(CurrencyType.Hard, 25));
        Assert.Equal("25", chip.value.text);
        Assert.Same(manager.GetCurrency(CurrencyType.Hard).icon, chip.icon.sprite);

        // A Default cost of 0 is drawn as the OPEN label with the icon hidden.
        chip.Draw(new CurrencyCost(CurrencyType.Default, 0));
        Assert.Equal("OPEN", chip.value.text);
        Assert.False(chip.icon.gameObject.activeSelf);

        // A Premium amount is drawn through the localized days-left format, with the amount as its
        // argument.
        chip.Draw(CurrencyType.Premium, 3);
        Assert.Equal(string.Format(I2.Loc.ScriptLocalization.Get("common/days_left"), 3), chip.value.text);

        var color = chip.value.color;
        // Fading switches the value colour, and switching it back restores the exact original
        // colour.
        chip.FadeSwitch(true);
        Assert.NotEqual(color, chip.value.color);
        chip.FadeSwitch(false);
        Assert.Equal(color, chip.value.color);

        // A null cost hides the whole chip object.
        chip.Draw((CurrencyCost)null);
        Assert.False(chip.gameObject.activeSelf);

        // The bonus panel draws its chip but keeps the panel's own active state.
        var panel = chip.gameObject.AddComponent<BonusUIPanel>();
        // The chip object was hidden by the null draw above, so this checks that Init writes the
        // text without reactivating it.
        panel.Init(new CurrencyCost(CurrencyType.Soft, 7));
        Assert.False(chip.gameObject.activeSelf);
        Assert.Equal("7", chip.value.text);
    }

    [Fact]
    public void E6_Offers_CopyLookupSortRequirements()
    {
        Clock();
        var manager = Currencies();
        var offer = new CurrencyOffer
        {
            costList = new[]
            {
                new CurrencyCost(CurrencyType.Soft, 300),
                new CurrencyCost(CurrencyType.Level, 2),
                new CurrencyCost(CurrencyType.Flag, 40),
                new CurrencyCost(CurrencyType.Expirience, 1000),
            }
        };
        // The copy constructor gives the copy its own cost entries, so editing the copy's first
        // cost leaves the original at 300.
        var copy = new CurrencyOffer(offer);
        copy.costList[0].cost = 1;
        Assert.Equal(300, (int)offer.GetCost(CurrencyType.Soft).cost);
        Assert.Null(offer.GetCost(CurrencyType.Hard));
        // The expected 342 equals the soft 300, level 2 and flag 40 added together, without the
        // 1000 experience entry.
        Assert.Equal(342, offer.GetCostMagnitude());
        // Flag is the only resource currency in the offer, so it is the one GetResourceCost
        // returns.
        Assert.Equal(CurrencyType.Flag, offer.GetResourceCost().type);
        Assert.True(offer.HaveRequirements());

        var hardOnly = new CurrencyOffer { costList = new[] { new CurrencyCost(CurrencyType.Hard, 5) } };
        // An offer with only a hard cost has no requirements, while the offer above, with its
        // level and experience entries, has them.
        Assert.False(hardOnly.HaveRequirements());
        // Sorting by GetOrder places the hard-only offer ahead of the mixed offer.
        Assert.Equal(new[] { 300, 50000 }, new[] { hardOnly, offer }.OrderBy(o => o.GetOrder()).Select(o => o.GetOrder()).ToArray());

        var steps = new CurrencyOffer
        {
            priceType = CurrencyOffer.CurrencyOfferType.IncreasePrice,
            costList = new[] { new CurrencyCost(CurrencyType.Hard, 10), new CurrencyCost(CurrencyType.Hard, 20) }
        };
        // For an IncreasePrice offer the index selects the price step. Index 1 is the second step,
        // 20, and index 2 is past the two steps, so it returns null.
        Assert.Equal(20, (int)steps.GetCost(CurrencyType.Hard, 1).cost);
        Assert.Null(steps.GetCost(CurrencyType.Hard, 2));
        steps.costList = new[] { new CurrencyCost(CurrencyType.Horn, 7) };
        Assert.Equal(CurrencyType.Horn, steps.GetResourceCost().type);

        manager.devDisablePriceCheck = true;
        // The development switch on the currency manager makes the same offer report no
        // requirements.
        Assert.False(offer.HaveRequirements());

        var pref = Add<CurrencyCostPref>(p => p.cost = new CurrencyCost(CurrencyType.Soft, 15));
        // 15 times 1.5 is 22.5. MultCopy turns it into 23 while the scaling constructor gives 22,
        // so the two round differently.
        Assert.Equal(23, (int)pref.cost.MultCopy(1.5f).cost);
        Assert.Equal(22, (int)new CurrencyCost(pref.cost, 1.5f).cost);
    }

    [Fact]
    public void E9_Loot_RollGrantsCurrencyShipAndItem()
    {
        Clock();
        var currencies = Currencies(soft: 0);
        // 300 experience passes the 250 needed for the top rank, which sets the level the loot
        // multiplier uses.
        currencies.AddCurrencyValue(CurrencyType.Expirience, 300); // level 2
        var player = Add<PlayerInfo>();
        var ship = Item<ShipInventoryItem>("ship1");
        var gun = Item<MainCannon>("gun1");
        var flag = Item<FlagInventoryItem>("flag1", ItemTypeEnum.Flag, f => f.values = new UpgradeInfo[0]);
        // The shop entry lists the gun as the ship's default weapon in slot1, which the claim
        // below must fit onto the granted ship.
        Shop(ShopShip(ship, false, new DefaultWeaponShopItem { item = gun, slot = SlotTypes.slot1 }));
        var inventory = Inventory(ship, gun, flag);
        // The managers finish starting here, before any loot looks up shop or inventory data.
        Engine.Step();

        var shipLoot = Add<WeightedLootShip>(l => l.ship = ship);
        var flagLoot = Add<WeightedLootItem>(l => l.item = flag);
        var table = Add<WeightedLootTable>(t =>
        {
            t.LevelMult = 0.5f;
            t.groups = new[]
            {
                new WeightedLootGroup { elements = new[] { new WeightedLootElement { currency = CurrencyType.Soft, minDrop = 10, maxDrop = 10 } } },
                new WeightedLootGroup { elements = new[] { new WeightedLootElement { dropContent = shipLoot, dropWeight = 1 } } },
                new WeightedLootGroup { elements = new[] { new WeightedLootElement { dropContent = flagLoot } } },
            };
        });

        // Each group contributes one element. The first is a fixed soft amount scaled by LevelMult
        // and the player level.
        var drop = table.Drop();
        Assert.Equal(20, (int)drop.content[0].amount); // 10 + 10 * 0.5 * level 2
        int soft = currencies.GetCurrency(CurrencyType.Soft).Value;
        // Claiming pays the soft amount and gives the ship together with its default gun, fitted
        // and in use. It also places the flag on that ship.
        drop.ClaimReward();
        Assert.Equal(soft + 20, (int)currencies.GetCurrency(CurrencyType.Soft).Value);
        var owned = inventory.GetPlayerInfoItem(ship);
        var fittedGun = owned.GetInsideItem(gun);
        Assert.True(fittedGun.isUsed);
        Assert.Equal(SlotTypes.slot1, fittedGun.Slot);
        Assert.NotNull(owned.GetInsideItem(flag));

        // An owned ship no longer drops: the roll passes to nothing in that group.
        Assert.False(shipLoot.CanDrop());
        // Once the ship is owned, its group yields nothing. A second roll gives only the soft and
        // flag entries.
        Assert.Equal(2, table.Drop().content.Count);
    }

    [Fact]
    public void E9_Loot_DropChanceListMergesAcrossGroups()
    {
        Clock();
        Currencies();
        var table = Add<WeightedLootTable>(t => t.groups = new[]
        {
            new WeightedLootGroup { elements = new[]
            {
                new WeightedLootElement { currency = CurrencyType.Soft, dropWeight = 50, maxDrop = 5 },
                new WeightedLootElement { currency = CurrencyType.Hard, dropWeight = 50, maxDrop = 1 },
            } },
            new WeightedLootGroup { elements = new[]
            {
                new WeightedLootElement { currency = CurrencyType.Soft, dropWeight = 20, maxDrop = 7 },
                new WeightedLootElement { currency = CurrencyType.Paint, dropWeight = 80, maxDrop = 2 },
            } },
        });

        // Entries of the same currency from different groups are merged, so Soft, Hard and Paint
        // give three entries.
        var chances = table.GetDropChanceList().content;
        Assert.Equal(3, chances.Count);
        var soft = chances.Single(c => c.currencyCost.type == CurrencyType.Soft);
        // Soft drops with 50 of 100 weight in one group and 20 of 100 in the other. The chance of
        // at least one drop is 1 - 0.5 × 0.8 = 0.6, and the merged amount is 5 + 7 = 12.
        Assert.Equal(0.6f, soft.DropChance, 3);
        Assert.Equal(12, (int)soft.currencyCost.cost);
    }

    [Fact]
    public void E14_ShopCatalogue_LocksAndTierCosts()
    {
        Clock();
        var currencies = Currencies();
        var destroyer = Item<ShipInventoryItem>("dd", setup: s => { s.classType = ShipClassEnum.Type1; s.tier = 1; });
        var cruiser = Item<ShipInventoryItem>("ca", setup: s => { s.classType = ShipClassEnum.Type2; s.tier = 3; });
        var armor = Upgrade("armor", CharacteristicsEnum.Armor, 0.1f);
        var ddShop = ShopShip(destroyer, true);
        ddShop.branchId = ddShop.branchStartId = 1;
        var caShop = ShopShip(cruiser);
        caShop.branchId = 2;
        caShop.branchStartId = 1;
        caShop.cost = new CurrencyOffer { costList = new[]
        {
            new CurrencyCost(CurrencyType.Level, 1),
            new CurrencyCost(CurrencyType.Specialization, 2),
            new CurrencyCost(CurrencyType.SpecDestroyer, 2),
        } };
        // The null entry is passed on purpose. The assertion after the step shows the shop keeps
        // only the two real ships.
        var shop = Shop(ddShop, caShop, null);
        shop.upgrades = new[] { new UpgradeShopItem { item = armor, cost = new CurrencyOffer { costList = new[] { new CurrencyCost(CurrencyType.Soft, 100) } } } };
        var inventory = Inventory(destroyer, cruiser, armor);
        // Only branch 1 is known to the inventory, so the cruiser's requested branch resolves
        // while its own branch 2 does not.
        inventory.branches = new List<InventoryManager.BranchInfo> { new InventoryManager.BranchInfo { index = 1 } };
        Engine.Step();

        Assert.Equal(2, shop.ships.Length);
        // Only the cruiser is returned for branch start 1, so the default destroyer is not counted
        // as available there.
        Assert.Equal(new[] { cruiser }, shop.GetAvailableShips(1).Select(s => s.item));
        // The default ship is given at start. The check below shows the destroyer's shop entry
        // counts as new relative to the cruiser's.
        Assert.True(inventory.HasItem(destroyer)); // the default ship is given at start
        Assert.Equal(1, caShop.GetRequestedBranchInfo().index);
        Assert.Null(caShop.GetMyBranchInfo());

        Assert.True(caShop.IsLocalLocked());
        // 100 experience meets the level 1 requirement, but the cruiser stays locked until the
        // specialization costs are also met.
        currencies.AddCurrencyValue(CurrencyType.Expirience, 100);
        inventory.AddItemToShip(destroyer, armor, 1);
        Assert.True(caShop.IsLocalLocked());
        // The second armor count on the destroyer meets the specialization requirements, so the
        // cruiser unlocks.
        inventory.AddItemToShip(destroyer, armor, 1);
        Assert.False(caShop.IsLocalLocked());
        Assert.True(caShop.IsNew(ddShop));

        // The same base soft cost of 100 gives 200 for the tier 3 cruiser and 100 for the tier 1
        // destroyer.
        Assert.Equal(200, (int)shop.GetSubsystemCurrencyCost("armor", CurrencyType.Soft, 0, cruiser).cost);
        Assert.Equal(100, (int)shop.GetSubsystemCurrencyCost("armor", CurrencyType.Soft, 0, destroyer).cost);
        // The level 1 exp cost for the cruiser is 400, twice the table entry of 200.
        Assert.Equal(400, shop.GetSubsystemExpCost(1, cruiser));
        Assert.Same(ddShop.cost, shop.GetCostItem(destroyer));
    }

    [Fact]
    public void E15_ShipStats_BaseUpgradedFlagAndLevelUp()
    {
        Clock();
        Currencies();
        var ship = Item<ShipInventoryItem>("bb", setup: s => s.subsystemMaxLevel = 1);
        var other = Item<ShipInventoryItem>("other");
        var engine = Upgrade("engine", CharacteristicsEnum.Speed, 0.05f);
        var flag = Item<FlagInventoryItem>("flag", ItemTypeEnum.Flag, f => f.values = new[]
        {
            new UpgradeInfo { type = CharacteristicsEnum.RewardSoftBonus, valuePerCount = 0.1f },
            new UpgradeInfo { type = CharacteristicsEnum.Speed, valuePerCount = 0.1f },
        });
        Shop(ShopShip(ship, true));
        var inventory = Inventory(ship, other, engine, flag);
        Engine.Step();

        // A ship with nothing fitted reports the base speed of 40.
        Assert.Equal(40f, other.GetValueCharacteristics(CharacteristicsEnum.Speed));
        inventory.AddItemToShip(ship, engine, 2);
        // Two engine counts at 0.05 each raise speed by 10 percent: 40 × 1.1 = 44.
        Assert.Equal(44f, ship.GetValueCharacteristics(CharacteristicsEnum.Speed), 3);
        // Passing the engine with one more count previews a third level without fitting it: 40 ×
        // 1.15 = 46.
        Assert.Equal(46f, ship.GetValueCharacteristics(CharacteristicsEnum.Speed, null, engine, 1), 3);
        Assert.Equal(0f, ship.GetValueCharacteristics(CharacteristicsEnum.ShellDamage));
        // TechUpgradeCount reports the two fitted upgrade counts.
        Assert.Equal(2f, ship.GetValueCharacteristics(CharacteristicsEnum.TechUpgradeCount));

        inventory.AddItemToShip(ship, flag).isUsed = true;
        // The flag counts only once it is marked used. Its soft bonus gives a multiplier of 1.1,
        // and its speed share brings speed to 40 × 1.2 = 48.
        Assert.Equal(1.1f, ship.GetValueCharacteristics(CharacteristicsEnum.RewardSoftBonus), 3);
        Assert.Equal(48f, ship.GetValueCharacteristics(CharacteristicsEnum.Speed), 3);

        // Init fills the characteristic cache from the player's item, so the cached speed matches
        // the live 48.
        ship.Init(inventory.GetPlayerInfoItem(ship));
        Assert.Equal(48f, ship.CachedCharacteristics[CharacteristicsEnum.Speed], 3);

        var info = inventory.GetPlayerInfoItem(ship);
        Assert.False(ship.IsLevelUp());
        // With two tech upgrades fitted, 300 experience is enough for the next one, so a level up
        // is offered.
        info.exp = 300; // two tech upgrades in: the next needs 300 exp
        Assert.True(ship.IsLevelUp());
        inventory.AddItemToShip(ship, engine, 2);
        Assert.False(ship.IsLevelUp()); // four tech upgrades reach the cap of one subsystem level
        // Four engine counts fill the single subsystem level allowed by subsystemMaxLevel 1, which
        // also marks the ship elite.
        Assert.True(info.IsEliteShip());
    }

    [Fact]
    public void E21_Saves_MergedIntoOneJsonAndLoadedBack()
    {
        Clock();
        var root = new GameObject("Saves");
        // The root stays inactive while the managers are parented under it and is switched on once
        // they are all in place.
        root.SetActive(false);
        var saves = root.AddComponent<JsonSaveLoadManager>();
        saves.additionalSerizableObjects = new GameObject[0];
        var currencies = Currencies(soft: 100);
        currencies.transform.SetParent(root.transform);
        var upgrades = Add<UpgradesManager>();
        upgrades.transform.SetParent(root.transform);
        root.SetActive(true);
        Engine.Step();

        currencies.ActivatePremium(2);
        string json = saves.GetDataInJson();
        // The merged JSON holds one section per manager under the root, keyed by the manager's
        // type name.
        var sections = (Dictionary<string, object>)MiniJson.Json.Deserialize(json);
        Assert.Equal(new[] { "CurrencyManager", "UpgradesManager" }, sections.Keys.OrderBy(k => k));

        currencies.SpendCurrencyValue(CurrencyType.Soft, 100);
        currencies.premiumDaysCount = 0;
        // Loading the earlier JSON undoes the spend and the cleared premium days.
        Assert.True(saves.LoadDataFromJson(json));
        Assert.Equal(100, (int)currencies.GetCurrency(CurrencyType.Soft).Value);
        Assert.Equal(2, currencies.premiumDaysCount);
        // An empty string fails to load and returns false.
        Assert.False(saves.LoadDataFromJson(""));

        // Accepting the terms, as on a new device, loads the cloud save.
        BralaVik.SaveCloud.CloudSaveManager.CreateNewSave();
        currencies.premiumDaysCount = 0;
        Add<AgreementUI>(a => a.tosWindow = new GameObject("Tos")).AcceptToS();
        // The premium days were cleared just before, so reading 2 shows that accepting the terms
        // loaded the save back.
        Assert.Equal(2, currencies.premiumDaysCount);
    }

    [Fact]
    public void E21_JsonHelper_ReadsTopLevelArray()
    {
        // The input is a bare JSON array with no wrapping object.
        var costs = JsonHelper.getJsonArray<int>("[3, 5, 8]");
        Assert.Equal(new[] { 3, 5, 8 }, costs);
    }

    [Fact]
    public void E22_ABTest_GroupKeptAndTaggedOnEvents()
    {
        var ab = Add<ABTest>(a => a.availableNumbers = new[] { 7, 8 });
        // The group is picked from the available numbers and stored under the abtest key.
        int group = ab.currentNumber;
        Assert.Contains(group, new[] { 7, 8 });
        Assert.Equal(group, PlayerPrefs.GetInt("abtest"));

        Engine.Reset();
        // After the reset the stored group is kept, even though the new available list no longer
        // contains it.
        Assert.Equal(group, Add<ABTest>(a => a.availableNumbers = new[] { 9 }).currentNumber);

        // The sent event is checked for the A/B group and the application version, which are added
        // next to the caller's own parameter.
        AnalyticsHelper.AddEvent("battle_end", "result", "win");
        var sent = Analytics.SentEvents.Single();
        Assert.Equal("battle_end", sent.Key);
        Assert.Equal(group, sent.Value["ab"]);
        Assert.Equal(Application.version, sent.Value["Version"]);
        Assert.Equal("win", sent.Value["result"]);
    }

    [Fact]
    public void E22_ABTest_OldGroupRewrittenOnlyWhenAllowed()
    {
        PlayerPrefs.SetInt("abtest", 2);
        // A stored group of 2 that is not in the list is replaced because canRewriteOld is set,
        // and the new group is written back.
        Assert.Equal(5, Add<ABTest>(a => { a.availableNumbers = new[] { 5 }; a.canRewriteOld = true; }).currentNumber);
        Assert.Equal(5, PlayerPrefs.GetInt("abtest"));
    }

    [Fact]
    public void E25_Rename_OnceThroughTheInputWindow()
    {
        var player = Add<PlayerInfo>();
        // Without a stored name the player gets a default name starting with Player.
        Assert.StartsWith("Player", player.PlayerName);
        var mainPanel = new GameObject("MainMenu", typeof(RectTransform), typeof(CanvasGroup));
        Add<MainMenuWindowsBase>(m => m.PanelsList = new List<MainMenuUiPanel>
        {
            new MainMenuUiPanel { Panel = mainPanel, isMainPanel = true, AdditionPanels = new List<GameObject>() }
        });
        // The message box carries the input field whose OK button submits the new name.
        var box = MenusScene.MessageBox();
        var rename = Add<WindowRename>(name: "Rename");
        var rotator = Add<RotateWindowsManager>(r =>
        {
            r.parentWindow = new GameObject("Parent");
            r.rotateWindows = new[] { new RotateWindowInfo { window = rename } };
        });

        // Opening the rename window through the rotator brings up the message box as its input
        // window.
        rotator.OpenWindowByName("Rename");
        box.inputField.text = "x";
        // A one-letter name is rejected: the box stays open and shows an error.
        box.OkButton();
        Assert.True(box.window.activeSelf);
        Assert.NotEmpty(box.errorText.text);

        box.inputField.text = "Captain_7";
        box.OkButton();
        // A valid name closes the box and the rotator's parent window, and is stored on the
        // player.
        Assert.False(box.window.activeSelf);
        Assert.False(rotator.parentWindow.activeSelf);
        Assert.Equal("Captain_7", player.PlayerName);
        // Renaming is allowed once, so the window reports itself unavailable afterwards.
        Assert.False(rename.IsAvailable());

        Engine.Reset();
        Assert.Equal("Captain_7", Add<PlayerInfo>().PlayerName);
    }

    [Theory]
    [InlineData("ab", false)]
    [InlineData("Captain_7", true)]
    [InlineData("bad name!", false)]
    [InlineData("ThisNameIsFarTooLong", false)]
    public void E25_Rename_NicknameRules(string nickname, bool valid)
    {
        // Each name is checked against the rules. An error text is returned exactly when the name
        // is rejected.
        var player = Add<PlayerInfo>();
        Assert.Equal(valid, player.CheckNewNickaname(nickname, out string error));
        Assert.Equal(valid, error == null);
    }

    [Fact]
    public void E25_RateUsAndTerms_OpenPagesAndRemember()
    {
        var player = Add<PlayerInfo>();
        var constants = Add<Constants>(c => { c.googlePlayUrl = "market://store"; c.gameTag = "ships"; });
        var rate = Add<WindowRateUs>();

        // Opening the shop page remembers that the player rated the game and opens the configured
        // store address.
        rate.OpenShop();
        Assert.True(player.RateUs);
        Assert.Equal("market://store", Application.OpenedUrls.Last());
        rate.OpenFeedback();
        // The feedback address includes the game tag and a version query.
        Assert.Contains("/feedback/ships?ver=", Application.OpenedUrls.Last());

        var window = new GameObject("Tos");
        var agreement = Add<AgreementUI>(a => a.tosWindow = window);
        // The terms window is shown on first start and hidden after acceptance.
        Assert.True(window.activeSelf);
        agreement.AcceptToS();
        Assert.False(window.activeSelf);
        Assert.True(AgreementUI.AcceptedToS);
        AgreementUI.OpenPrivacyPage();
        Assert.EndsWith("/privacy", Application.OpenedUrls.Last());

        Engine.Reset();
        window = new GameObject("Tos");
        Add<AgreementUI>(a => a.tosWindow = window);
        // After the reset the accepted terms and the rating flag are read back, so the terms
        // window stays hidden.
        Assert.False(window.activeSelf);
        Assert.True(Add<PlayerInfo>().RateUs);
    }

    [Fact]
    public void E4_Exchange_SliderExchangesOrOpensBuyWindow()
    {
        Clock();
        var currencies = Currencies(soft: 0, hard: 2000);
        MenusScene.Sound();
        var menu = MenusScene.ManagerMenu("IAP Shop");
        // The donate panel manager needs a header image and content object for its single panel,
        // so the menu can switch to the bank.
        menu.donatePanelManager = Add<PanelManager>(p => p.panels = new[] { new PanelObject { panelHeader = Child<Image>(p, "Header"), panelContent = new GameObject("Hard") } });
        MenusScene.Wake(menu);
        var exchange = Add<CurrencyExchangeViewer>(v =>
        {
            v.mainViewerObject = new GameObject("ExchangeWindow");
            v.hardValue = Child<Text>(v, "Hard");
            v.softValue = Child<Text>(v, "Soft");
            v.amountSlider = Child<Slider>(v, "Amount");
        }, ui: true);

        // Opening the window starts the hard amount at 100.
        exchange.OpenWindow();
        Assert.Equal("100", exchange.hardValue.text);
        exchange.amountSlider.value = 0.5f;
        exchange.UpdateRecalculate();
        // With 2000 hard, half the slider gives 100 + 0.5 × (2000 − 100) = 1050 hard, exchanged
        // for 10500 soft.
        Assert.Equal("1050", exchange.hardValue.text);
        Assert.Equal("10500", exchange.softValue.text);

        exchange.ExhangeCurrency();
        // The exchange takes 1050 hard from 2000, leaving 950, adds the soft, and closes the
        // window.
        Assert.Equal(950, (int)currencies.GetCurrency(CurrencyType.Hard).Value);
        Assert.Equal(10500, (int)currencies.GetCurrency(CurrencyType.Soft).Value);
        Assert.False(exchange.mainViewerObject.activeSelf);

        // 1050 hard asked with 950 left: nothing changes and the window closes for the bank.
        exchange.OpenWindow();
        exchange.amountSlider.value = 0.5f;
        exchange.UpdateRecalculate();
        exchange.ExhangeCurrency();
        Assert.Equal(950, (int)currencies.GetCurrency(CurrencyType.Hard).Value);
        Assert.Equal(10500, (int)currencies.GetCurrency(CurrencyType.Soft).Value);
        Assert.False(exchange.mainViewerObject.activeSelf);
        // Besides closing the window, the failed exchange switches the menu to the IAP Shop panel.
        Assert.Equal("IAP Shop", menu.GetCurrentPanel().GetPanelId());
    }

    [Fact]
    public void E12_CosmeticsShop_BuyWithResourceShortfallAndEquip()
    {
        Clock();
        // The camo shop is bought with hard and paint. The 60 paint set here is less than the 100
        // paint the second camo costs.
        var currencies = Currencies(hard: 100);
        currencies.AddCurrencyValue(CurrencyType.Paint, 60);
        var ship = Item<ShipInventoryItem>("ship");
        var plain = Item<CamoInventoryItem>("camo0", ItemTypeEnum.Camo);
        var painted = Item<CamoInventoryItem>("camo1", ItemTypeEnum.Camo);
        var gold = Item<CamoInventoryItem>("camo2", ItemTypeEnum.Camo);
        var shop = Shop(ShopShip(ship, true));
        shop.camos = new[]
        {
            new CamoShopItem { item = plain, isDefault = true },
            new CamoShopItem { item = painted, cost = new CurrencyOffer { costList = new[] { new CurrencyCost(CurrencyType.Paint, 100) } } },
            new CamoShopItem { item = gold, cost = new CurrencyOffer { costList = new[] { new CurrencyCost(CurrencyType.Hard, 20) } } },
        };
        var inventory = Inventory(ship, plain, painted, gold);
        Add<UpgradesManager>();
        Add<EliteViewer>(e => e.eliteMark = new GameObject("Elite"));
        var box = MenusScene.MessageBox();
        var viewer = Add<ShopCustomizeViewer>(v =>
        {
            ShopWindow<CamoItemDrawable>(v);
            v.descriptionText = Child<Text>(v, "Description");
            v.playSoundPanel = Child<RectTransform>(v, "Sound").gameObject;
            v.statsPanel = Child<RectTransform>(v, "Stats").gameObject;
        }, ui: true);
        // The managers start before the viewer opens, so the default camo is already owned and
        // selected.
        Engine.Step();

        viewer.OpenWindow();
        // One row is drawn per shop camo, and the window opens on the default camo.
        Assert.Equal(3, viewer.drawables.Count);
        Assert.Same(plain, viewer.currentItem.item);

        viewer.Selected(shop.camos[1]);
        // Buying the paint camo with hard asks for confirmation in the message box, because the
        // paint balance falls short of the cost.
        viewer.BuyHardButton();
        Assert.True(box.window.activeSelf); // 40 paint short: 80 hard at 2 per unit
        box.OkButton();
        var fitted = inventory.GetUpgradeInShip(ship, painted);
        Assert.True(fitted.isUsed);
        // The purchase uses all the paint and the hard price of the shortfall, leaving 0 paint and
        // 20 hard. The bought camo is fitted.
        Assert.Equal(0, (int)currencies.GetCurrency(CurrencyType.Paint).Value);
        Assert.Equal(20, (int)currencies.GetCurrency(CurrencyType.Hard).Value);

        viewer.Selected(shop.camos[2]);
        viewer.BuyHardButton();
        Assert.Equal(0, (int)currencies.GetCurrency(CurrencyType.Hard).Value);
        Assert.True(inventory.GetUpgradeInShip(ship, gold).isUsed);
        // Buying the gold camo spends the last 20 hard and fits it in place of the painted camo.
        Assert.False(fitted.isUsed);

        viewer.Selected(shop.camos[1]);
        // Selecting an owned camo refits it without spending and takes the other one off.
        Assert.True(fitted.isUsed);
        Assert.False(inventory.GetUpgradeInShip(ship, gold).isUsed);
        // The fitted state is saved in the inventory JSON under the player items key.
        Assert.Contains("\"camo1\",\"count\":1,\"exp\":0,\"used\":true", PlayerPrefs.GetString(InventoryManager.PlayerItemsKey));

        // The fitted camo is kept across a restart.
        Engine.Reset();
        ship = Item<ShipInventoryItem>("ship");
        painted = Item<CamoInventoryItem>("camo1", ItemTypeEnum.Camo);
        // After the reset only the ship and the painted camo are rebuilt, and the saved fitted
        // state is read back for them.
        Assert.True(Inventory(ship, painted).GetUpgradeInShip(ship, painted).isUsed);
    }

    [Fact]
    public void E13_PortShop_PreviewAndBuy()
    {
        Clock();
        var currencies = Currencies(hard: 30);
        var harbour = Item<PortItem>("port0", setup: p => p.prefab = new GameObject("HarbourModel"));
        var fortress = Item<PortItem>("port1", setup: p => p.prefab = new GameObject("FortressModel"));
        var shop = Shop();
        shop.ports = new[]
        {
            new BaseShopItem { item = harbour, isDefault = true },
            new BaseShopItem { item = fortress, cost = new CurrencyOffer { costList = new[] { new CurrencyCost(CurrencyType.Hard, 25) } } },
        };
        var inventory = Inventory(harbour, fortress);
        var viewer = PortWindow();
        Engine.Step();
        // After the first step the default harbour model is shown.
        Assert.NotNull(GameObject.Find("HarbourModel(Clone)"));

        viewer.OpenWindow();
        viewer.Selected(shop.ports[1]);
        // Selecting the fortress replaces the shown model with its preview, and the step lets the
        // swap take effect.
        Engine.Step();
        Assert.NotNull(GameObject.Find("FortressModel(Clone)"));
        Assert.Null(GameObject.Find("HarbourModel(Clone)"));
        Assert.True(viewer.buyButton.activeSelf);
        Assert.Equal("25", viewer.priceDrawable.value.text);

        viewer.BuyHardButton();
        // Buying the fortress for 25 of 30 hard leaves 5, marks it as the single used port, and
        // hides the buy button.
        Assert.Equal(5, (int)currencies.GetCurrency(CurrencyType.Hard).Value);
        Assert.True(inventory.GetAllPlayerPorts().Single().isUsed);
        Assert.False(viewer.buyButton.activeSelf);

        Engine.Reset();
        harbour = Item<PortItem>("port0", setup: p => p.prefab = new GameObject("HarbourModel"));
        fortress = Item<PortItem>("port1", setup: p => p.prefab = new GameObject("FortressModel"));
        Inventory(harbour, fortress);
        // The harbour is still flagged default in the new shop list, but the applier shows the
        // fortress read back from the saved inventory.
        Shop().ports = new[] { new BaseShopItem { item = harbour, isDefault = true } };
        Add<PortApplier>();
        Engine.Step();
        Assert.NotNull(GameObject.Find("FortressModel(Clone)"));

        // With no port in use and none flagged default, the window opens on the first port.
        Engine.Reset();
        Currencies();
        harbour = Item<PortItem>("port0", setup: p => p.prefab = new GameObject("HarbourModel"));
        Shop().ports = new[] { new BaseShopItem { item = harbour } };
        Inventory(harbour);
        viewer = PortWindow();
        viewer.OpenWindow();
        // With no port used and none default, the window opens on the first port and shows the buy
        // buttons.
        Assert.True(viewer.buyButtonsPanel.activeSelf);
        Engine.Step();
        Assert.NotNull(GameObject.Find("HarbourModel(Clone)"));
    }

    /// <summary>The port applier and the port shop window that previews through it.</summary>
    static ShopPortViewer PortWindow()
    {
        // The applier is created first so the viewer can be given it for previews.
        var applier = Add<PortApplier>();
        return Add<ShopPortViewer>(v =>
        {
            ShopWindow<PortItemDrawable>(v);
            v.portApplier = applier;
        }, ui: true);
    }
}
