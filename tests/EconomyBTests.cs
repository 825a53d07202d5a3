/*
 * Drives the game's economy features end to end inside the engine test host: daily rewards, timed
 * upgrades, chests, the lucky wheel, offer packs, promo codes, rewarded video, achievements,
 * league rewards and the SantaClaus profile check. Each test builds its objects with
 * EconomyBScene. It then moves time with Engine.Step, Engine.RunFor and TimeServer.Advance, and
 * checks balances, saved prefs, notifications and the shown menu panel. Store purchases go through
 * StandInStore, whose requested and confirmed purchase lists the tests inspect.
 * SantaClaus.HidePresents is static, so it is reset in the constructor and again in Dispose to
 * keep one test's value out of the next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Achievements;
using BralaVik.SaveCloud;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static EconomyBScene;

/// <summary>
/// Tests use Engine.Reset as an app restart: prefs and cloud saves written before it are read back
/// by the objects built after it.
/// </summary>
public class EconomyBTests : EngineTest
{
    public EconomyBTests() { SantaClaus.HidePresents = false; }

    public override void Dispose()
    {
        SantaClaus.HidePresents = false;
        base.Dispose();
    }

    /// <summary>
    /// Returns the ServerTiming singleton that Economy creates.
    /// </summary>
    static ServerTiming Clock { get { return SingletonDontDestroy<ServerTiming>.Instance; } }

    /// <summary>
    /// Opens the promo dialog, types code into the shared message box and presses OK. When the code
    /// is accepted, the tests press OK once more to collect the reward.
    /// </summary>
    static void Promo(PromoCodesManager promo, string code)
    {
        promo.OpenPromoCodes();
        SingletonObject<MessageBoxManager>.Instance.inputField.text = code;
        SingletonObject<MessageBoxManager>.Instance.OkButton();
    }

    // ---------- E7 daily calendar ----------

    [Fact]
    public void E7_Daily_OneClaimPerDayWithAdMultiplierAndNotification()
    {
        // There are two reward days: day one pays 100 Soft and day two pays 200 Soft.
        Economy();
        Add<Constants>("Constants");
        Add<AdsManager>("Ads");
        Add<AdsVideo>("AdsVideo");
        Add<WindowRotator>("Rotator");
        var days = new GameObject("days");
        var daily = Add<DailyManager>("Daily", d => d.rewards = new DailyRewardBase[]
        {
            Add<CurrencyReward>(days, r => r.currency = new CurrencyOffer { costList = new[] { new CurrencyCost(CurrencyType.Soft, 100) } }),
            Add<CurrencyReward>(new GameObject("d2"), r => r.currency = new CurrencyOffer { costList = new[] { new CurrencyCost(CurrencyType.Soft, 200) } }),
        });
        // One frame lets the managers finish starting before the first claim.
        Engine.Step();

        Assert.True(daily.DailyRewardAvailable);
        // Claiming twice on the same day pays once, so the balance is 100, not 200.
        daily.Reward();
        daily.Reward();
        Assert.Equal(100, Balance(CurrencyType.Soft));
        Assert.False(daily.DailyRewardAvailable);
        // Claiming schedules the dailyReward local notification. The state saved under
        // DailyManagerKey then records the current day as "1".
        Assert.True(LocalNotification.Notifications.ContainsKey((int)OSNotificationManager.TaskId.dailyReward));
        Assert.Contains("\"daily.currentDay\":\"1\"", ObscuredPrefs.GetString(DailyManager.DailyManagerKey));

        // After a day the second reward can be taken with the ad multiplier. Showing the ad and
        // stepping one frame pays 2 × 200, so the balance goes from 100 to 500. With this two-day
        // list, CurrentDay then reads 0.
        TimeServer.Advance(TimeSpan.FromDays(1));
        Assert.True(daily.CanMultReward());
        daily.ShowADS();
        Engine.Step();
        Assert.Equal(100 + 2 * 200, Balance(CurrencyType.Soft));
        Assert.Equal(0, daily.CurrentDay);

        // A save written under one device locale loads under another.
        var culture = CultureInfo.CurrentCulture;
        // The finally block puts back the original culture, so later tests are not run under
        // en-US.
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            daily.SaveDailyInfo();
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            daily.LoadDailyInfo();
            // Right after a claim, the wait is expected to be just under a day; the 23.9 lower
            // bound allows for time that passed since the claim.
            Assert.InRange(daily.TimeLeft.TotalHours, 23.9, 24);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    // ---------- E8 timed upgrades ----------

    static UpgradeItem UpgradeScene(out ShipInventoryItem ship)
    {
        // The player starts with 50 Hard. The only upgrade takes 60 seconds, or 40 Hard to finish
        // at once, and the shop sells no ships.
        Economy(hard: 50);
        ship = Item<ShipInventoryItem>("ship1");
        var upgrade = Item<UpgradeItem>("armor");
        // The ship is copied into a local because a C# lambda cannot capture an out parameter.
        var s = ship;
        Add<InventoryManager>("Inventory", i => i.allItems = new List<InventoryItem> { s, upgrade });
        Add<ShopManager>("Shop", m =>
        {
            m.ships = new ShipShopItem[0];
            m.upgrades = new[] { new UpgradeShopItem { item = upgrade, upgradeTimeCost = new[] { new UpgradeTimeCost { timeToUpgrade = 60, cost = new CurrencyCost(CurrencyType.Hard, 40) } } } };
        });
        Add<NotificationManager>("Notifications");
        return upgrade;
    }

    [Fact]
    public void E8_Upgrades_PersistFinishOnTimeAndAtOnceForAPrice()
    {
        ShipInventoryItem ship;
        var upgrade = UpgradeScene(out ship);
        var upgrades = Add<UpgradesManager>("Upgrades");
        Engine.Step();
        // This is the cost for upgrade level 0 of the shop's first upgrade entry. The saved
        // process key combines the ship id and upgrade id, here ship1_armor.
        var cost = SingletonObject<ShopManager>.Instance.upgrades[0].GetUpgradeCost(0);
        upgrades.AddUpgradeInProcess(ship, upgrade, cost);
        Assert.Contains("ship1_armor", PlayerPrefs.GetString(UpgradesManager.UpgradesInProcessKey));

        // A restarted manager loads the running upgrade back.
        UnityEngine.Object.Destroy(upgrades.gameObject);
        // Destroy takes effect at the end of the frame, so one Step removes the old manager before
        // its replacement is created. The new manager must then load the process from prefs.
        Engine.Step();
        upgrades = Add<UpgradesManager>("Upgrades2");
        var completed = new List<UpgradeProcess>();
        // The handler is attached before the first frame, so a completion fired while loading
        // would be counted; the check below shows none is.
        upgrades.eventCompleteUpgrade += p => completed.Add(p);
        Engine.Step();
        Assert.Equal("ship1_armor", upgrades.CurrentUpgrade.UpgradeKey);
        Assert.Empty(completed);

        // 61 seconds passes the 60-second upgrade time. One frame completes it, fires the event
        // once and schedules NotificationManager's notification.
        TimeServer.Advance(TimeSpan.FromSeconds(61));
        Engine.Step();
        Assert.Single(completed);
        Assert.False(upgrades.UpgradeInProcess);
        Assert.True(LocalNotification.Notifications.ContainsKey(SingletonObject<NotificationManager>.Instance.notificationId));

        // Finished at once: the price is the share of time left (30 of 60 s of 40 hard = 20).
        upgrades.AddUpgradeInProcess(ship, upgrade, cost);
        // With half the time gone, the expected price is 40 × 30/60 = 20 Hard. The 19 to 20 range
        // allows the int cast to drop a price just under 20.
        TimeServer.Advance(TimeSpan.FromSeconds(30));
        var price = upgrades.CurrentUpgrade.AccelerateCost;
        // The test pays the price itself before completing. The balance check below shows a single
        // charge, so ComplteCurrentUpgrade takes no currency of its own.
        SingletonObject<CurrencyManager>.Instance.SpendCurrencyCost(price);
        upgrades.ComplteCurrentUpgrade();
        Assert.InRange((int)price.cost, 19, 20);
        Assert.Equal(2, completed.Count);
        Assert.Equal(50 - (int)price.cost, Balance(CurrencyType.Hard));
        // With no upgrade running, the saved process map is an empty JSON object.
        Assert.Equal("{}", PlayerPrefs.GetString(UpgradesManager.UpgradesInProcessKey));
    }

    // ---------- E10 chest ----------

    static WeightedLootTable Table(params WeightedLootElement[] elements)
    {
        return Add<WeightedLootTable>("table", t => t.groups = new[] { new WeightedLootGroup { elements = elements } });
    }

    /// <summary>
    /// minDrop equals maxDrop, so the element always drops exactly amount. The weight defaults to
    /// 100.
    /// </summary>
    static WeightedLootElement Coins(CurrencyType type, int amount, float weight = 100)
    {
        return new WeightedLootElement { currency = type, minDrop = amount, maxDrop = amount, dropWeight = weight };
    }

    static GameObject Row(string name)
    {
        // Builds a row prefab: an Image with children named Text, Icon and NameText, used for loot
        // rows and odds rows.
        var row = new GameObject(name);
        row.AddComponent<Image>();
        Child<Text>(row.transform, "Text");
        Child<Image>(row.transform, "Icon");
        Child<Text>(row.transform, "NameText");
        return row;
    }

    [Fact]
    public void E10_Chest_GrantsLootRevealsItAndShowsOdds()
    {
        Economy();
        Menu("ChestOpenWindow");
        var window = Add<ChestOpenWindowViewer>("ChestWindow", w =>
        {
            w.LootPanel = new GameObject("loot").transform;
            w.BigItemLootPanel = new GameObject("big").transform;
            w.LootPref = Row("lootPref");
            w.BigItemLootPref = Row("bigPref");
            w.ChestTransform = new GameObject("chest").transform;
            w.ChestIcon = Child<Image>(w.transform, "icon");
            w.GlowStar = Child<Image>(w.transform, "glow");
        });
        var shop = Add<ShopChestViewer>("ChestShop", s =>
        {
            // The reveal waits 0.5 s, which the RunFor(0.6f) call below passes.
            s.BasicTimeDelay = 0.5f;
            s.InfoPanel = new GameObject("info");
            s.InfoSpawnPanel = new GameObject("rows", typeof(RectTransform));
            s.InfoRowPref = Row("rowPref");
            s.ItemInfoRowPref = Row("itemRowPref");
            s.DropInfoText = Child<Text>(s.transform, "dropInfo");
            s.scrollRect = Child<ScrollRect>(s.transform, "scroll");
        });
        // Soft weighs 1 and Hard weighs 3, out of 4 in total, so exactly one of them drops 50. The
        // odds shown for this table are 1/4 = 25% and 3/4 = 75%.
        var chest = Add<Chest>("Chest", c => c.LootTable = Table(Coins(CurrencyType.Soft, 50, 1), Coins(CurrencyType.Hard, 50, 3)));
        Engine.Step();

        // Opening grants the loot at once and switches to ChestOpenWindow, but the loot row
        // appears only after the reveal delay.
        shop.OpenChest(chest);
        // Only one element drops, so the two balances sum to 50 whichever currency won.
        Assert.Equal(50, Balance(CurrencyType.Soft) + Balance(CurrencyType.Hard));
        Assert.Equal("ChestOpenWindow", CurrentWindow());
        Assert.Equal(0, window.LootPanel.childCount);
        Engine.RunFor(0.6f);
        Assert.Equal(1, window.LootPanel.childCount);
        Assert.Equal("50", window.LootPanel.GetChild(0).GetComponentInChildren<Text>().text);

        shop.ShowDropInfo(chest);
        Assert.True(shop.InfoPanel.activeSelf);
        // Only texts ending in % are odds. They are sorted so the check does not depend on row
        // order.
        var odds = shop.InfoSpawnPanel.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t.EndsWith("%"));
        Assert.Equal(new[] { "25%", "75%" }, odds.OrderBy(t => t));
    }

    // ---------- E11 lucky wheel ----------

    [Fact]
    public void E11_Roulette_FreeSpinGrantsPrizeUnderArrowPaidSpinStaysUnpaid()
    {
        Economy();
        // A single free spin lets the first press spin without going through the store.
        SingletonObject<CurrencyManager>.Instance.AddCurrencyValue(CurrencyType.FreeSpin, 1);
        MenusScene.MessageBox();
        Menu();
        var lucky = Add<IAPItem>("lucky", i => i.IAPKey = "lucky_spin");
        Add<IAPManager>("IAP", m => m.IAPItems = new List<IAPItem> { lucky });
        // Three equal-weight prizes, one per 120° sector, in the order Soft, Hard, Expirience.
        var prizes = new[] { new CurrencyCost(CurrencyType.Soft, 10), new CurrencyCost(CurrencyType.Hard, 20), new CurrencyCost(CurrencyType.Expirience, 30) };
        var wheel = Add<RouletteManager>("Roulette", r =>
        {
            r.Arrow = new GameObject("arrow").transform;
            r.Lever = new GameObject("lever").transform;
            r.RuletteGO = new GameObject("wheel").transform;
            r.ItemPref = Row("sector");
            r.RouletteChest = Table(prizes.Select(p => Coins(p.type, p.cost)).ToArray());
            // The spin button sits on a CurrencyDrawable, so its value text can later show the
            // store price.
            r.SpinButton = Drawable(r.transform, "spin").GetComponent<Button>();
            r.BlockerPanel = new GameObject("blocker");
            r.BlinkingButtonBack = new GameObject("blink");
            r.RouletteButtonOnMain = new GameObject("onMain");
            r.RouletteButtonInPanelSwitcher = Child<Button>(r.transform, "switcher");
            r.IAPLucky = lucky;
        });
        Engine.Step();
        Add<RouletteViewer>("RouletteWindow");

        // The press spends the free spin at once. Twenty seconds of frames let the wheel come to
        // rest and the button become interactable again.
        wheel.BuyIapButton();
        Assert.Equal(0, Balance(CurrencyType.FreeSpin));
        Engine.RunFor(20f);
        Assert.True(wheel.SpinButton.interactable);
        // The prize is read from the resting angle. For example, z = 200 gives 200/120 = 1.67,
        // index 1, so the prize is 20 Hard.
        float z = wheel.RuletteGO.rotation.eulerAngles.z;
        var prize = prizes[(int)(z / 120f)];
        // Pressing OK on the prize box grants the prize. The sum check shows that no other prize
        // was paid.
        SingletonObject<MessageBoxManager>.Instance.OkButton();
        Assert.Equal((int)prize.cost, Balance(prize.type));
        Assert.Equal((int)prize.cost, prizes.Sum(p => Balance(p.type)));

        // Without a free spin the button asks the store, which leaves it unpaid: no spin.
        wheel.BuyIapButton();
        // With FreeSpin at zero, the press only asks the store for lucky_spin. BlockerPanel stays
        // off, so no spin starts, and the button shows the store price.
        Assert.Equal(new[] { "lucky_spin" }, StandInStore.RequestedPurchases);
        Assert.False(wheel.BlockerPanel.activeSelf);
        Assert.Equal("0.99 USD", wheel.SpinButton.GetComponent<CurrencyDrawable>().value.text);

        // A purchase whose receipt the store did not issue spins nothing; a paid one spins.
        StandInStore.DeliverUnissuedPurchase("lucky_spin", "forged", "forged");
        Assert.False(wheel.BlockerPanel.activeSelf);
        // Only a completed purchase turns BlockerPanel on, which is when the spin starts.
        StandInStore.CompletePurchase("lucky_spin");
        Assert.True(wheel.BlockerPanel.activeSelf);
    }

    // ---------- E16 offer packs ----------

    [Fact]
    public void E16_SpecialPackage_UnpaidGrantsNothingPaidAndVerifiedGrantsPack()
    {
        Economy();
        MenusScene.MessageBox();
        Menu("RotateWindows");
        Add<PlayerInfo>("Player");
        // Pack id 0 is queued in the rotator; the granted purchase removes it, as the last
        // assertion checks.
        var rotator = Add<WindowRotator>("Rotator", r => r.packIds = new List<int> { 0 });
        var pack = Add<PackIAPItem>("pack", p =>
        {
            p.IAPKey = "pack_hard";
            // With fakePercent at 100, the crossed-out price is twice the real one: 0.99 USD shows
            // as 1.98 USD.
            p.fakePercent = 100;
            p.currencies = new[] { new CurrencyCost(CurrencyType.Hard, 100) };
        });
        Add<IAPManager>("IAP", m => m.IAPItems = new List<IAPItem> { pack });
        var window = new GameObject("window");
        var price = Child<Text>(window.transform, "price");
        var crossed = Child<Text>(window.transform, "CrossedPrice");
        // PackItem ties the pack to its window, its menu shortcut and its buy button.
        var item = new SpecialPackage.PackItem { item = pack, description = string.Empty, window = window, menuShortcut = new GameObject("shortcut"), buyButton = Child<Button>(window.transform, "buy") };
        var packs = Add<SpecialPackage>("Packs", s => s.items = new[] { item });
        Engine.Step();

        Assert.True(packs.IsPackAvailable(0));
        packs.OpenWindow(0);
        Assert.True(window.activeSelf);
        Assert.Equal("0.99 USD", price.text);
        Assert.Equal("1.98 USD", crossed.text);

        // Pressing buy only asks the store. Nothing is granted and the pack is not recorded as
        // bought until the store completes the purchase.
        item.buyButton.onClick.Invoke();
        Assert.Equal(new[] { "pack_hard" }, StandInStore.RequestedPurchases);
        Assert.Equal(0, Balance(CurrencyType.Hard));
        Assert.False(SingletonObject<PlayerInfo>.Instance.isIAPBought("pack_hard"));

        // A receipt the store did not issue is refused; the paid purchase is granted.
        StandInStore.DeliverUnissuedPurchase("pack_hard", "forged", "forged");
        Assert.Equal(0, Balance(CurrencyType.Hard));
        Assert.True(packs.IsPackAvailable(0));
        // Completing grants 100 Hard, records the IAP as bought, confirms the purchase to the
        // store and makes the pack unavailable.
        StandInStore.CompletePurchase("pack_hard");
        Assert.Equal(100, Balance(CurrencyType.Hard));
        Assert.True(SingletonObject<PlayerInfo>.Instance.isIAPBought("pack_hard"));
        Assert.Equal(new[] { "pack_hard" }, StandInStore.ConfirmedPurchases);
        Assert.False(packs.IsPackAvailable(0));
        Assert.Empty(rotator.packIds);
    }

    // ---------- E17 promo codes ----------

    static PromoCodesManager PromoScene()
    {
        Economy();
        MenusScene.MessageBox();
        Add<PlatformBuildSettings>("Platform");
        var gift = Add<PackIAPItem>("gift", p => { p.IAPKey = "gift_pack"; p.promoCode = "GIFTPACK"; p.currencies = new[] { new CurrencyCost(CurrencyType.Hard, 30) }; });
        Add<IAPManager>("IAP", m => m.IAPItems = new List<IAPItem> { gift });
        return Add<PromoCodesManager>("Promo", p =>
        {
            // Both accepted codes that belong to no item pay this 500 Soft.
            p.defaultReward = new CurrencyCost(CurrencyType.Soft, 500);
            // Given-out codes are kept only as MD5 hashes of the lowercased code. The tests expect
            // "test-code-1" and "TEST-CODE-1" both to be recognised.
            p.generatedCodeHashes = new List<string> { "TEST-CODE-1".ToLower().MD5() };
        });
    }

    [Fact]
    public void E17_PromoCodes_OneTimeRewardThenExpiredUnknownRefused()
    {
        var promo = PromoScene();
        var box = SingletonObject<MessageBoxManager>.Instance;

        // XXXYYZZZ is accepted once. Typed again in lowercase it counts as the same used code and
        // shows the expired text.
        Promo(promo, "XXXYYZZZ");
        box.OkButton();
        Assert.Equal(500, Balance(CurrencyType.Soft));

        Promo(promo, "xxxyyzzz");
        Assert.Equal(I2.Loc.ScriptLocalization.Get(promo.expiredTerm), box.errorText.text);
        Assert.Equal(500, Balance(CurrencyType.Soft));

        // An unknown code shows the wrong-code text and pays nothing.
        Promo(promo, "NOSUCHCODE");
        Assert.Equal(I2.Loc.ScriptLocalization.Get(promo.wrongCodeTerm), box.errorText.text);
        Assert.Equal(500, Balance(CurrencyType.Soft));
    }

    [Fact]
    public void PromoCodes_GivenOutCodeOnceAcrossRestartAndStoreCodeGrantsPack()
    {
        var promo = PromoScene();
        var box = SingletonObject<MessageBoxManager>.Instance;
        Promo(promo, "test-code-1");
        box.OkButton();
        Assert.Equal(500, Balance(CurrencyType.Soft));
        // After use, the given-out code does not appear in plain text in promo.usedCodes, in any
        // letter case.
        Assert.DoesNotContain("test-code-1", PlayerPrefs.GetString("promo.usedCodes"), StringComparison.OrdinalIgnoreCase);

        // After the restart the code is still refused as expired, so its use was kept in saved
        // prefs.
        Engine.Reset();
        promo = PromoScene();
        box = SingletonObject<MessageBoxManager>.Instance;
        Promo(promo, "TEST-CODE-1");
        Assert.Equal(I2.Loc.ScriptLocalization.Get(promo.expiredTerm), box.errorText.text);
        Assert.Equal(500, Balance(CurrencyType.Soft));

        // giftpack matches the gift item's promoCode GIFTPACK in any case and grants that item's
        // 30 Hard.
        Promo(promo, "giftpack");
        Assert.Equal(30, Balance(CurrencyType.Hard));
    }

    // ---------- E18 rewarded video ----------

    [Fact]
    public void E18_RewardedVideo_TieredRewardFiveADayRefillAndForcedAd()
    {
        Economy();
        MenusScene.MessageBox();
        Menu("WindowRewardedAd", "WindowRewardedAdOver");
        Add<AdsManager>("Ads");
        var ads = Add<AdsVideo>("AdsVideo");
        Add<WindowRotator>("Rotator");
        var button = Add<RewardedVideoButton>("RewardedVideo", b =>
        {
            b.videoButton = Child<Button>(b.transform, "button");
            b.rewardedAdCooldownText = Child<Text>(b.transform, "cooldown");
            b.rewardsRoot = new GameObject("rewards").transform;
            // Currency0 is the drawable filled with the current tier's reward, read below as "10".
            Drawable(b.rewardsRoot, "Currency0");
            // Tier i pays 10·i Soft, for i from 1 to 5: the first ad of the day pays 10 and the
            // second pays 20.
            b.rewardedVideoRewards = Enumerable.Range(1, 5).Select(i => new RewardedVideoButton.Rewards { rewards = new[] { new CurrencyCost(CurrencyType.Soft, 10 * i) } }).ToArray();
        });
        Engine.Step();

        // With ads left, the button opens WindowRewardedAd. Once RemainingAds is 0, it opens
        // WindowRewardedAdOver instead.
        button.videoButton.onClick.Invoke();
        Assert.Equal("WindowRewardedAd", CurrentWindow());
        Assert.Equal("10", button.rewardsRoot.GetChild(0).GetComponent<CurrencyDrawable>().value.text);
        button.ShowRewardedAd();
        // One frame finishes the ad: it pays 10 Soft, takes RemainingAds from 5 to 4 and starts
        // the cooldown.
        Engine.Step();
        Assert.Equal(10, Balance(CurrencyType.Soft));
        Assert.Equal(4, RewardedVideoButton.RemainingAds);
        Assert.False(AdsCooldown.IsCooldownPassed());
        // After a second of frames, the button is disabled and its text shows the cooldown.
        Engine.RunFor(1.1f);
        Assert.False(button.videoButton.interactable);
        Assert.NotEqual(string.Empty, button.rewardedAdCooldownText.text);

        // The second ad of the day pays the second tier.
        TimeServer.Advance(TimeSpan.FromSeconds(AdsCooldown.COOLDOWN_SECONDS + 1));
        button.videoButton.onClick.Invoke();
        button.ShowRewardedAd();
        Engine.Step();
        Assert.Equal(10 + 20, Balance(CurrencyType.Soft));

        // Forcing zero remaining ads and going back to the main panel makes the next press open
        // the over window.
        RewardedVideoButton.RemainingAds = 0;
        SingletonObject<MainMenuWindowsBase>.Instance.GoMain(true);
        button.videoButton.onClick.Invoke();
        Assert.Equal("WindowRewardedAdOver", CurrentWindow());

        // A day after the last refill the count is back to five.
        TimeServer.Advance(TimeSpan.FromDays(1));
        // The frames after the clock jump let the button's refill check run, bringing the count
        // back to the starting maximum.
        Engine.RunFor(10.1f);
        Assert.Equal(RewardedVideoButton.STARTING_MAXIMUM_REMAINING_ADS, RewardedVideoButton.RemainingAds);

        bool forcedDone = false;
        // ShowForcedAd returns true when it starts an ad. Its callback runs only on a later frame,
        // and the last placement shown is video.
        Assert.True(ads.ShowForcedAd(() => forcedDone = true, null));
        Assert.False(forcedDone);
        Engine.Step();
        Assert.True(forcedDone);
        Assert.Equal("video", Advertisement.Shown.Last());
    }

    // ---------- E19 / E20 achievements ----------

    static AchievementTemplate Capture(int id, bool oneBattle = false, string ship = "", params int[] levels)
    {
        // In this capture achievement, each entry in levels becomes a step whose threshold and
        // Soft reward are both that number. A non-empty ship limits counting to captures by that
        // ship.
        return new AchievementTemplate
        {
            id = id, name = "capture" + id, localizeNameKey = "ach/capture", oneBattle = oneBattle, parameters = ship,
            signalType = (int)GameEventTypeEnum.LocalPlayerCapture,
            progressionConfigs = levels.Select(l => new AchievementTemplate.ProgressionConfig { progressValueToUnlock = l, reward = new CurrencyCost(CurrencyType.Soft, l) }).ToList(),
        };
    }

    static GameObject PopupPrefab()
    {
        // Builds a popup prefab with the named parts the overlay fills: icon, titles, progress
        // text and an overlay bar inside its underlay.
        var root = new GameObject("popup");
        root.AddComponent<CanvasGroup>();
        Child<Image>(root.transform, "Icon");
        Child<Text>(root.transform, "UnlockedTitle");
        Child<Text>(root.transform, "ProgressTitle");
        Child<Text>(root.transform, "Title");
        var underlay = Child<Image>(root.transform, "ProgressUnderlay");
        Child<Image>(underlay.transform, "ProgressOverlay");
        Child<Text>(root.transform, "ProgressText");
        return root;
    }

    static AchievementsOverlay Overlay(float showSeconds = 2f)
    {
        return Add<AchievementsOverlay>("Overlay", o =>
        {
            o.achievementPrefabForUI = PopupPrefab();
            o.achievementSpawnPointInUI = new GameObject("spawn").transform;
            // showSeconds is how long each popup stays on screen; E20's timings rely on 2 seconds.
            o.showSeconds = showSeconds;
        });
    }

    [Fact]
    public void E19_Achievements_SignalsClaimSortOneBattleResetAndSave()
    {
        Economy();
        // The saver also serializes the currency manager's object, so balances go into the same
        // save.
        Add<JsonSaveLoadManager>("Saves", s => s.additionalSerizableObjects = new[] { SingletonObject<CurrencyManager>.Instance.gameObject });
        Overlay();
        var battle = Capture(2, true, "", 3);
        var ships = Capture(1, false, "ship1", 2, 5);
        var untouched = Capture(3, false, "ship9", 4);
        var manager = Add<AchievementsManager>("Achievements", m => m.achievementsBank = new List<AchievementTemplate> { battle, ships, untouched });
        // The empty scenes let LoadScene switch from Hangar to Battle.
        SceneManager.RegisterScene("Hangar", () => { });
        SceneManager.RegisterScene("Battle", () => { });

        var events = Add<GameEventManager>("GameEvents");
        // After three captures, the ship1 achievement counts 2, the one-battle achievement with no
        // ship counts 3, and the ship9 one counts nothing.
        foreach (var ship in new[] { "ship1", "ship2", "ship1" })
            events.RaiseEvent(GameEventTypeEnum.LocalPlayerCapture, new SignalCaptureParams { shipId = ship });
        var shipAch = manager.GetAchievement(ships);
        Assert.Equal(2, shipAch.GetCounter());
        Assert.Equal(3, manager.GetAchievement(battle).GetCounter());
        // Progress is saved at once: nothing is left pending and the cloud save exists.
        Assert.False(shipAch.IsNeedToSave());
        Assert.NotNull(CloudSave.Read(CloudSaveManager.SaveName));

        var order = new List<int>();
        // Each entry is encoded as id × 100 + threshold; for example, template 2 at threshold 3
        // gives 203.
        manager.ForEachAchievementSorted(a => order.Add(a.achievement.template.id * 100 + (int)a.progressionConfig.progressValueToUnlock));
        // A template with no progress yet is listed too.
        Assert.Equal(new[] { 203, 105, 102, 304 }, order);

        // The first claim pays level one's 2 Soft and moves the current level to threshold 5.
        manager.ClaimReward(1);
        manager.ClaimReward(1); // a level pays once
        Assert.Equal(2, Balance(CurrencyType.Soft));
        Assert.False(shipAch.CanTakeReward());
        Assert.Equal(5, (int)shipAch.GetCurrentLevel().progressValueToUnlock);

        // A battle started from the hangar resets unfinished one-battle progress.
        manager.GetOrCreateAchievement(battle).ResetCounter();
        manager.CallSignal(new SignalCaptureParams { shipId = "ship1" });
        SceneManager.LoadScene("Hangar");
        SceneManager.LoadScene("Battle");
        Assert.Equal(0, manager.GetAchievement(battle).GetCounter());
        Assert.Equal(3, manager.GetAchievement(ships).GetCounter());

        // The progress is saved and loaded back on the next start.
        Engine.Reset();
        manager = Add<AchievementsManager>("Achievements", m => m.achievementsBank = new List<AchievementTemplate> { battle, ships, untouched });
        Assert.Equal(3, manager.GetAchievement(ships).GetCounter());
        Assert.Equal(1, manager.GetAchievement(ships).GetCompleteTimes());
        Assert.Null(manager.GetAchievement(untouched));
    }

    [Fact]
    public void E20_AchievementsOverlay_PopupsOneAtATime()
    {
        Economy();
        var overlay = Overlay(2f);
        var template = Capture(1, false, "", 1, 2);
        // Each level gets its own sprite, kept in icons so the popup's sprite can be compared by
        // reference.
        var icons = template.progressionConfigs.Select(c => c.unlockedIcon = Sprite.Create(null, new Rect(), Vector2.zero)).ToList();
        var manager = Add<AchievementsManager>("Achievements", m => m.achievementsBank = new List<AchievementTemplate> { template });
        // Signal, claim, signal: level one unlocks, its reward is taken, then level two unlocks,
        // which queues two popups.
        manager.CallSignal(new SignalCaptureParams { shipId = "s" });
        manager.ClaimReward(1);
        manager.CallSignal(new SignalCaptureParams { shipId = "s" });
        Transform spawn = overlay.achievementSpawnPointInUI;

        // Popups show one at a time: the first stays for its 2 s, then is destroyed and the second
        // appears, which is gone 2 s later.
        Engine.Step();
        Assert.Equal(1, spawn.childCount);
        var first = spawn.GetChild(0).gameObject;
        Assert.True(first.FindInChildren("UnlockedTitle").activeSelf);
        Assert.Same(icons[0], first.FindInChildren("Icon").GetComponent<Image>().sprite);
        Engine.RunFor(1f);
        Assert.Equal(1, spawn.childCount);
        Engine.RunFor(1.2f);
        Assert.Equal(1, spawn.childCount);
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(first == null);
        // The second level's unlock shows that level's icon.
        Assert.Same(icons[1], spawn.GetChild(0).gameObject.FindInChildren("Icon").GetComponent<Image>().sprite);
        Engine.RunFor(2.2f);
        Assert.Equal(0, spawn.childCount);
    }

    [Fact]
    public void LeagueRewards_PaidOnceForThePastSeasonsLeague()
    {
        // start builds the scene, steps one frame and checks that the league logic has finished.
        // Elo 1200 puts the player in the second league, whose reward is 50 Hard.
        Func<LeagueRewardsLogic> start = () =>
        {
            Economy();
            MenusScene.MessageBox();
            Add<PlayerInfo>("Player").Elo_v2 = 1200;
            Add<SeasonsManager>("Seasons");
            Add<LeaguesManager>("Leagues", l => l.leagues = new List<LeagueSettings> { new LeagueSettings { minElo = 0 }, new LeagueSettings { minElo = 1000 } });
            var logic = Add<LeagueRewardsLogic>("LeagueRewards", r => r.leagueRewards = new[] { new CurrencyCost(CurrencyType.Soft, 10), new CurrencyCost(CurrencyType.Hard, 50) });
            Engine.Step();
            Assert.True(logic.IsFinishedWorking());
            return logic;
        };
        // On the first start nothing is paid.
        start();
        Assert.Equal(0, Balance(CurrencyType.Hard));

        // With league.rewardedSeason set one below the current season id, the next start pays the
        // 50 Hard. The start after that leaves the balance at 50, so the reward is paid once.
        PlayerPrefs.SetInt("league.rewardedSeason", SingletonPersistent<SeasonsManager>.Instance.GetCurrentSeasonId() - 1);
        Engine.Reset();
        start();
        Assert.Equal(50, Balance(CurrencyType.Hard));
        Engine.Reset();
        start();
        Assert.Equal(50, Balance(CurrencyType.Hard));
    }

    // ---------- E23 cheat check ----------

    static SantaClaus SantaScene(int soft, int battles)
    {
        Economy(soft: soft);
        MenusScene.MessageBox();
        Add<Constants>("Constants", c => c.googlePlayUrl = "https://store.example/game");
        Add<JsonSaveLoadManager>("Saves", s => s.additionalSerizableObjects = new[] { SingletonObject<CurrencyManager>.Instance.gameObject });
        // The battle count is written to plain prefs before PlayerInfo wakes, so this profile has
        // played battles.
        PlayerPrefs.SetInt("player.stat." + PlayerStatsEnum.TotalBattles, battles);
        Add<PlayerInfo>("Player");
        Add<Matchmaking>("Matchmaking", m => m.topPanelViewer = Add<TopPanelViewer>("Top", t => t.nicknameText = Child<Text>(t.transform, "nick")));
        // HostType starts as PhotonCloud, so the switch to OfflineMode for a flagged profile can
        // be seen.
        PhotonNetwork.PhotonServerSettings.HostType = ServerSettings.HostingOption.PhotonCloud;
        return Add<SantaClaus>("Santa", s => { s.mainMenuChristmasPresentWindow = new GameObject("present"); s.mainMenuChristmasPresentWindow.SetActive(false); });
    }

    [Fact]
    public void E23_SantaClaus_FlaggedProfileOfflineWipedAndSavingBlocked()
    {
        // 10000000 Soft with 3 battles gets the profile flagged after one frame, and the network
        // goes offline.
        var santa = SantaScene(10000000, 3);
        SingletonObject<CurrencyManager>.Instance.SaveCurrencies();
        Assert.NotNull(CloudSave.Read(CloudSaveManager.SaveName));

        Engine.Step();
        Assert.True(santa.IsNaughty);
        Assert.Equal(ServerSettings.HostingOption.OfflineMode, PhotonNetwork.PhotonServerSettings.HostType);

        // About a second later the wipe runs: the cloud save, saved currencies and plain prefs are
        // cleared, and later currency changes are not saved again.
        Engine.RunFor(1.1f);
        Assert.Null(CloudSave.Read(CloudSaveManager.SaveName));
        Assert.Equal(string.Empty, ObscuredPrefs.GetString(CurrencyManager.CurrencysKey, string.Empty));
        Assert.Equal(0, SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.TotalBattles)); // the plain prefs go too
        SingletonObject<CurrencyManager>.Instance.AddCurrencyValue(CurrencyType.Hard, 5);
        Assert.Equal(string.Empty, ObscuredPrefs.GetString(CurrencyManager.CurrencysKey, string.Empty));
        Assert.Null(CloudSave.Read(CloudSaveManager.SaveName));

        // Pressing OK on the message box opens the store address from Constants and stops the
        // engine.
        SingletonObject<MessageBoxManager>.Instance.OkButton();
        Assert.Contains("https://store.example/game", Application.OpenedUrls);
        Assert.False(Engine.IsRunning);
    }

    /// <summary>
    /// 10000000 Soft is flagged and 9999999 is not. With zero battles, even a flagged profile keeps
    /// its saves.
    /// </summary>
    [Theory]
    [InlineData(10000000, true)]
    [InlineData(9999999, false)]
    public void SantaClaus_HugeBalanceFlagsWithoutWipeOnFreshProfile_PiratedReceiptRefused(int soft, bool naughty)
    {
        var santa = SantaScene(soft, 0);
        var item = Add<PackIAPItem>("gems", i => { i.IAPKey = "gems"; i.currencies = new[] { new CurrencyCost(CurrencyType.Hard, 1000) }; });
        Add<IAPManager>("IAP", m => m.IAPItems = new List<IAPItem> { item });
        // A receipt the store did not issue grants none of the 1000 Hard.
        StandInStore.DeliverUnissuedPurchase("gems", "53e997e5510b10c5c8bd87ea4f7fa1eb", "53e997e5510b10c5c8bd87ea4f7fa1eb");
        Assert.Equal(0, Balance(CurrencyType.Hard));
        SingletonObject<CurrencyManager>.Instance.SaveCurrencies();

        // After 1.5 s both checks report complete, the cloud save is still there and HidePresents
        // stays false.
        Engine.RunFor(1.5f);
        Assert.Equal(naughty, (bool)santa.IsNaughty);
        Assert.True(santa.IsWrappingsWorkshopWorking());
        Assert.True(santa.IsMakingSantaListComplete());
        Assert.NotNull(CloudSave.Read(CloudSaveManager.SaveName));
        Assert.False(SantaClaus.HidePresents);
    }
}
