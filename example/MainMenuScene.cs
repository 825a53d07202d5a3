/*
 * Builds the main-menu scene in code. Each Add call creates a named object with one component, and
 * its optional lambda fills the inspector fields a scene file would otherwise hold. Managers come
 * first, then an inactive prefab holder with the catalogue ship, then the canvas windows, which
 * are wired to each other through the references Add returns. Order matters wherever a lambda
 * reads another object: JsonSaveLoadManager and OpenRotateWindow take SingletonObject instances of
 * managers added above them. Sound, Currencies and MessageBox are public so the tutorial scene
 * sets up the same managers the same way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Achievements;
using static Program;

/// <summary>The main-menu scene: the game's managers and windows with their inspector values.</summary>
public static class MainMenuScene
{
    public static void Build()
    {
        // Kept across scenes (SingletonDontDestroy, SingletonPersistent): a second copy on reload removes itself.
        Add<ServerTiming>("ServerTiming");
        // Constants gets only the game's display name here; its other fields are left as they are.
        Add<Constants>("Constants", c => c.gameName = "Naval battle");
        Add<AdsManager>("AdsManager");
        Add<WindowRotator>("WindowRotator");

        Add<Settings>("Settings");
        // Sound wires the four audio sources first, and then the lambda adds the menu music clip.
        Add<SoundManager>("SoundManager", s => { Sound(s); s.mainMusic = new AudioClip { name = "MainTheme" }; });
        Add<PlayerInfo>("PlayerInfo");
        Add<ABTest>("ABTest", a => a.availableNumbers = new[] { 1, 2 });
        Add<CurrencyManager>("CurrencyManager", Currencies);
        Add<NotificationManager>("NotificationManager");
        Add<AdsVideo>("AdsVideo");
        // There is one purchasable pack, a child of the manager. Its IAPKey is set through the
        // list entry, which is the same object Child returned.
        Add<IAPManager>("IAPManager", m =>
        {
            m.purchaseEffect = Go("PurchaseEffect", m, false);
            m.IAPItems = new List<IAPItem> { Child<IAPItem>(m, "HardPack") };
            m.IAPItems[0].IAPKey = "hard_100";
        });
        // There is one achievement with a single progression level. It unlocks at a progress value
        // of 1 and pays 5 Hard through AchievementBase.GiveReward. signalType stores the event
        // enum as an int.
        Add<AchievementsManager>("AchievementsManager", a => a.achievementsBank = new List<AchievementTemplate>
        {
            new AchievementTemplate { id = 1, name = "FirstBattle", localizeNameKey = "achievements/FIRST_BATTLE", signalType = (int)GameEventTypeEnum.LocalPlayerCapture,
                progressionConfigs = { new AchievementTemplate.ProgressionConfig { progressValueToUnlock = 1, reward = new CurrencyCost(CurrencyType.Hard, 5) } } },
        });
        Add<MessageBoxManager>("MessageBox", MessageBox);
        // Only one playable level is listed: the tutorial, with up to four players and only the
        // Tutorial mode enabled. mainMenuSceneName makes Hangar the scene to return to.
        Add<Bralavik.SceneManager>("SceneManager", s =>
        {
            s.mainMenuSceneName = "Hangar";
            s.gameLevels = new[] { new GameLevelInfo { sceneName = "Tutorial", maxPlayersCount = 4, enabledGameModes = new[] { GameModeEnum.Tutorial } } };
        });

        // Catalogue prefab: the starting ship.
        var prefabs = new GameObject("Prefabs");
        // The holder is deactivated before the ship is created under it, so the catalogue ship
        // stays inactive in the hierarchy.
        prefabs.SetActive(false);
        var ship = Child<ShipInventoryItem>(prefabs.transform, "Destroyer");
        ship.id = "ship_destroyer";
        ship.classType = ShipClassEnum.Type1;
        Add<ShopManager>("ShopManager", s =>
        {
            // The starting ship is the default shop entry. It has an empty cost list and empty
            // default-weapon, weapon, camo, horn and flag lists.
            s.ships = new[] { new ShipShopItem { item = ship, isDefault = true, cost = new CurrencyOffer { costList = new CurrencyCost[0] }, defaultItems = new DefaultWeaponShopItem[0],
                availableWeapons = new WeaponShopItem[0], camos = new CamoShopItem[0], horns = new BaseShopItem[0], flags = new BaseShopItem[0] } };
            s.camos = new CamoShopItem[0];
            s.upgrades = new UpgradeShopItem[0];
            // One empty array is shared by horns, flags and ports.
            s.horns = s.flags = s.ports = new BaseShopItem[0];
            // There are five subsystem experience costs, rising by 100 from 100 to 500.
            s.SubsystemExpCost = new[] { 100, 200, 300, 400, 500 };
        });
        // allItems holds the same ship object that the shop entry uses, so shop and inventory
        // refer to one prefab.
        Add<InventoryManager>("InventoryManager", m => m.allItems = new List<InventoryItem> { ship });
        Add<ShipSlotManager>("ShipSlotManager");
        Add<UpgradesManager>("UpgradesManager", u => u.currentUpgradesInProcess = new List<UpgradeProcess>());
        Add<DailyManager>("DailyManager", d =>
        {
            // Six days of soft currency, hard on the seventh.
            for (int i = 0; i < 7; i++)
            {
                // Day i+1 pays 100*(i+1) Soft while i is below 6, so Day1 pays 100 and Day6 pays
                // 600; at i = 6, Day7 pays 10 Hard instead. rewards is indexed here without being
                // allocated, so it must already hold seven entries.
                var reward = Child<CurrencyReward>(d, "Day" + (i + 1));
                reward.currency = new CurrencyOffer { costList = new[] { i < 6 ? new CurrencyCost(CurrencyType.Soft, 100 * (i + 1)) : new CurrencyCost(CurrencyType.Hard, 10) } };
                d.rewards[i] = reward;
            }
        });
        // The three objects are read from SingletonObject instances, so these managers must be
        // added above this line.
        Add<JsonSaveLoadManager>("JsonSaveLoadManager", j => j.additionalSerizableObjects = new[]
        {
            SingletonObject<CurrencyManager>.Instance.gameObject, SingletonObject<DailyManager>.Instance.gameObject,
            SingletonObject<UpgradesManager>.Instance.gameObject,
        });

        // Menu windows: the top panel, the hangar slots and the welcome windows.
        var canvas = new GameObject("Canvas").AddComponent<RectTransform>();
        // top is kept so that Matchmaking and the windows manager point at the same panel. Its
        // nickname Text is a child created here.
        var top = Add<TopPanelViewer>("TopPanel", t => t.nicknameText = Child<Text>(t, "Nickname"), canvas);
        Add<Matchmaking>("Matchmaking", m => m.topPanelViewer = top);
        Add<HangarTutorialViewer>("HangarTutorial", h => { h.arrowMessage = Go("Arrow", h); h.artilleryHint = Go("ArtilleryHint", h); }, canvas);
        Add<ShipSlotViewer>("ShipSlots", v =>
        {
            // There are four slots. Each Slot object holds a ship drawable with icon, name and
            // tier fields, plus empty, lock and selected marks as siblings of the drawable.
            v.slotViews = new ShipSlotViewer.SlotView[4];
            for (int i = 0; i < 4; i++)
            {
                var slot = Go("Slot" + i, v);
                var drawable = Child<ShipItemDrawable>(slot.transform, "Ship");
                drawable.icon = Child<Image>(drawable, "Icon"); drawable.nameText = Child<Text>(drawable, "Name"); drawable.tierText = Child<Text>(drawable, "Tier");
                v.slotViews[i] = new ShipSlotViewer.SlotView
                {
                    ship = drawable, emptyMark = Go("Empty", slot.transform), lockMark = Go("Lock", slot.transform), selectedMark = Go("Selected", slot.transform),
                };
            }
        }, canvas);
        Add<WelcomeScreenViewer>("WelcomeScreen", w =>
        {
            w.benchmarkWindow = Go("BenchmarkWindow", w, false);
            w.benchmarkMessageText = Child<Text>(w.benchmarkWindow.transform, "Message");
            w.tutorialWelcomeWindow = Go("TutorialWelcomeWindow", w, false);
            var start = Child<TutorialStart>(w.tutorialWelcomeWindow.transform, "StartTutorial");
            // The tutorial welcome window holds a Button whose click calls start.LoadTutorial.
            start.gameObject.AddComponent<Button>().onClick.AddListener(start.LoadTutorial);
        }, canvas);

        Add<MainMenuWindowsManager>("MenuWindows", m =>
        {
            m.topPanel = top.gameObject;
            m.PanelsList = new List<MainMenuUiPanel>();
            // Six panels are created on the canvas, each with a CanvasGroup. Only MainMenu is
            // flagged as the main panel, and every panel starts with an empty list of additional
            // panels.
            foreach (var id in new[] { "MainMenu", "IAP Shop", "Upgrades", "Artillery", "Settings", "Achievements" })
            {
                var panel = Go(id, canvas);
                panel.AddComponent<CanvasGroup>();
                m.PanelsList.Add(new MainMenuUiPanel { Panel = panel, isMainPanel = id == "MainMenu", AdditionPanels = new List<GameObject>() });
            }
            // Index 1 is the IAP Shop panel from the name list above, so the shop's tab manager
            // lives inside it. Reordering the names would move the tabs to a different panel.
            m.donatePanelManager = Child<PanelManager>(m.PanelsList[1].Panel.transform, "Tabs");
            var tabs = new List<PanelObject>();
            // Each of the six tabs pairs a header Image with a content object, and both are
            // children of the tab manager.
            foreach (var tab in new[] { "Hard", "Soft", "Premium", "SoftOffers", "Chests", "Roulette" })
                tabs.Add(new PanelObject { panelHeader = Child<Image>(m.donatePanelManager, tab + "Header"), panelContent = Go(tab, m.donatePanelManager) });
            m.donatePanelManager.panels = tabs.ToArray();
        }, canvas);

        // Promo windows in rotation, one of them opened when the menu comes up.
        Add<RotateWindowsManager>("RotateWindows", r =>
        {
            r.parentWindow = Go("RotateParent", r, false);
            // The only rotating window is Rename, and it is available on a first run.
            r.rotateWindows = new[] { new RotateWindowInfo { window = Child<WindowRename>(r.parentWindow.transform, "Rename"), availableFirstRun = true } };
        }, canvas);
        // CallOnEnable gets a new UnityEvent whose listener opens a rotate window. The listener
        // reads the RotateWindowsManager instance added just above, so the two must stay in this
        // order.
        Add<CallOnEnable>("OpenRotateWindow", c =>
        {
            c.call = new UnityEngine.Events.UnityEvent();
            c.call.AddListener(SingletonObject<RotateWindowsManager>.Instance.OpenRotateWindow);
        });

        Add<SantaClaus>("SantaClaus", s => s.mainMenuChristmasPresentWindow = Go("PresentWindow", s, false));
        Add<FPSDisplay>("FPSDisplay");
        Add<Benchmark>("Benchmark");
    }

    /// <summary>
    /// Gives the manager its four audio sources, one child object each. The tutorial scene uses
    /// this method too.
    /// </summary>
    public static void Sound(SoundManager s)
    {
        s.oneShotSource = Child<AudioSource>(s, "OneShot"); s.oneSource = Child<AudioSource>(s, "One");
        s.musicSource = Child<AudioSource>(s, "Music"); s.engineSource = Child<AudioSource>(s, "Engine");
    }

    public static void Currencies(CurrencyManager m)
    {
        // Starting balances: 1000 Soft, 20 Hard, 1 FreeSpin and no experience. Premium is marked
        // isFake.
        m.currencies = new List<Currency>
        {
            new Currency(CurrencyType.Soft, 1000), new Currency(CurrencyType.Hard, 20), new Currency(CurrencyType.Expirience, 0),
            new Currency(CurrencyType.Premium, 0) { isFake = true }, new Currency(CurrencyType.FreeSpin, 1),
        };
        m.rankSettings = new List<RankInfo>();
        string[] ranks = { "Sailor", "Mate", "Lieutenant", "Captain", "Admiral" };
        // Rank i needs i*i*500 experience and rewards 5*i Hard. That gives Sailor 0 and 0, Mate
        // 500 and 5, Lieutenant 2000 and 10, Captain 4500 and 15, and Admiral 8000 and 20.
        for (int i = 0; i < ranks.Length; i++)
            m.rankSettings.Add(new RankInfo { rankNameTerm = ranks[i], needExpirience = i * i * 500, levelupReward = new[] { new CurrencyCost(CurrencyType.Hard, 5 * i) } });
    }

    /// <summary>
    /// Builds the message box under a Window object. Every text, button, field and chip is a direct
    /// child of that window rather than of its sub-panels, so inputField sits beside inputPanel,
    /// not inside it.
    /// </summary>
    public static void MessageBox(MessageBoxManager m)
    {
        m.window = Go("Window", m, false);
        var w = m.window.transform;
        m.titleText = Child<Text>(w, "Title"); m.messageText = Child<Text>(w, "Message");
        m.okButton = Child<Button>(w, "Ok"); m.okButtonText = Child<Text>(w, "OkText");
        m.cancelButton = Child<Button>(w, "Cancel"); m.cancelButtonText = Child<Text>(w, "CancelText");
        m.inputPanel = Go("Input", w); m.inputField = Child<InputField>(w, "Field");
        m.inputPlaceholder = Child<Text>(w, "Placeholder"); m.errorText = Child<Text>(w, "Error");
        // Two price chips are created, each a CurrencyDrawable with its own icon and value.
        m.currencyPanel = Go("Currencies", w); m.currencyDrawables = new[] { Chip(w, "Price1"), Chip(w, "Price2") };
        m.itemPanel = Go("Item", w); m.itemIcon = Child<Image>(w, "ItemIcon"); m.itemCountText = Child<Text>(w, "ItemCount");
    }

    /// <summary>
    /// Creates one currency chip with its own Icon Image and Value Text and returns it.
    /// </summary>
    static CurrencyDrawable Chip(Transform parent, string name)
    {
        var chip = Child<CurrencyDrawable>(parent, name);
        chip.icon = Child<Image>(chip, "Icon");
        chip.value = Child<Text>(chip, "Value");
        return chip;
    }
}
