/*
 * Builds the game objects and components the menu tests use, wired as the scenes wire them. Go
 * creates a named object, optionally under a parent, and Add puts one component on a new active
 * object. Prepare and Wake split creation from activation, so a composite component's fields can
 * be filled while its object is inactive and before its Awake runs. The larger builders (Sound,
 * MessageBox, Currencies, ManagerMenu, Menu) follow the same order: Prepare the main component,
 * attach child parts with Add or Go, then Wake. Menu returns its manager still inactive, so the
 * caller can set more fields and call Wake itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Builds the menu objects as the scenes wire them.</summary>
public static class MenusScene
{
    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false keeps the child's local position, rotation and scale as set, instead of
        // adjusting them to preserve its world placement.
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Unlike Prepare, the object is active at once, so the component cannot be configured before
    /// it wakes.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Go(name, parent).AddComponent<T>();
    }

    /// <summary>Inactive object with the component, so fields can be set before Awake; Wake activates it.</summary>
    public static T Prepare<T>(string name) where T : Component
    {
        return Go(name, null, false).AddComponent<T>();
    }

    /// <summary>
    /// Returns the same component, so a builder can end with return Wake(x) or chain a call such as
    /// Wake(bar).SetTo(0).
    /// </summary>
    public static T Wake<T>(T component) where T : Component
    {
        component.gameObject.SetActive(true);
        return component;
    }

    /// <summary>The sound manager with its sources.</summary>
    public static SoundManager Sound()
    {
        var sound = Prepare<SoundManager>("Sound");
        // The four sources are children of the manager and are all assigned before Wake, so the
        // manager has them when it awakes.
        sound.oneShotSource = Add<AudioSource>("OneShot", sound.transform);
        sound.oneSource = Add<AudioSource>("One", sound.transform);
        sound.musicSource = Add<AudioSource>("Music", sound.transform);
        sound.engineSource = Add<AudioSource>("Engine", sound.transform);
        return Wake(sound);
    }

    public static MessageBoxManager MessageBox()
    {
        var box = Prepare<MessageBoxManager>("MessageBox");
        var t = box.transform;
        // Every part is a direct child of the box rather than nested under Window, and each part
        // is reached only through its matching field.
        box.window = Go("Window", t);
        box.titleText = Add<Text>("Title", t);
        box.messageText = Add<Text>("Message", t);
        box.okButton = Add<Button>("Ok", t);
        box.okButtonText = Add<Text>("OkText", t);
        box.cancelButton = Add<Button>("Cancel", t);
        box.cancelButtonText = Add<Text>("CancelText", t);
        box.inputPanel = Go("Input", t);
        box.inputField = Add<InputField>("Field", t);
        box.inputPlaceholder = Add<Text>("Placeholder", t);
        box.errorText = Add<Text>("Error", t);
        box.currencyPanel = Go("Currencies", t);
        // Two price slots, each built with its own Icon and Value children.
        box.currencyDrawables = new[] { Currency("Price1", t), Currency("Price2", t) };
        box.itemPanel = Go("Item", t);
        box.itemIcon = Add<Image>("ItemIcon", t);
        box.itemCountText = Add<Text>("ItemCount", t);
        return Wake(box);
    }

    public static CurrencyDrawable Currency(string name, Transform parent)
    {
        var drawable = Add<CurrencyDrawable>(name, parent);
        drawable.icon = Add<Image>("Icon", drawable.transform);
        drawable.value = Add<Text>("Value", drawable.transform);
        return drawable;
    }

    /// <summary>Balances (zero) and ranks every 100 experience; exp sets the start experience.</summary>
    public static CurrencyManager Currencies(int exp = 0)
    {
        var manager = Prepare<CurrencyManager>("Currencies");
        manager.currencies = new List<Currency>();
        // One zero balance for every enum value, so no currency type is missing from the list.
        foreach (CurrencyType type in System.Enum.GetValues(typeof(CurrencyType)))
            manager.currencies.Add(new Currency(type, 0));
        manager.rankSettings = new List<RankInfo>();
        // Rank i needs i * 100 experience, so ten ranks cover 0 to 900; for example 300 experience
        // is exactly the threshold of rank 3.
        for (int i = 0; i < 10; i++)
            manager.rankSettings.Add(new RankInfo { rankNameTerm = "Rank" + i, needExpirience = i * 100 });
        Wake(manager);
        // Experience is added after Wake through AddCurrencyValue rather than written into the
        // list, so it takes the same path gameplay does.
        manager.AddCurrencyValue(CurrencyType.Expirience, exp);
        return manager;
    }

    /// <summary>The hangar's menu manager with the managers its main window reaches.</summary>
    public static MainMenuWindowsManager ManagerMenu(params string[] windows)
    {
        // The singletons the hangar menu looks up are created active first, so they exist before
        // the menu wakes.
        Add<Settings>("Settings");
        Add<PlayerInfo>("PlayerInfo");
        Add<Constants>("Constants").gameTag = "ships";
        Add<InventoryManager>("Inventory");
        Add<ShipSlotManager>("Slots");
        var slots = Prepare<ShipSlotViewer>("SlotViewer");
        // An empty slot view array rather than null, set while the viewer is still inactive.
        slots.slotViews = new ShipSlotViewer.SlotView[0];
        Wake(slots);
        Add<Matchmaking>("Matchmaking");
        var menu = Menu<MainMenuWindowsManager>(windows);
        // Menu leaves the manager inactive; the caller must still call Wake after setting any
        // further fields, as the shop test does with donatePanelManager.
        menu.topPanel = Go("TopPanel");
        return menu;
    }

    /// <summary>The base menu: a main panel and the given windows, each a panel with a CanvasGroup.</summary>
    public static T Menu<T>(params string[] windows) where T : MainMenuWindowsBase
    {
        // Every menu gets a hangar tutorial viewer with its arrow and hint objects.
        var hangar = Add<HangarTutorialViewer>("Hangar");
        hangar.arrowMessage = Go("Arrow");
        hangar.artilleryHint = Go("ArtilleryHint");
        var menu = Prepare<T>("Menu");
        // The main panel is always first in the list and the only one marked main; the named
        // windows follow in argument order.
        menu.PanelsList = new List<MainMenuUiPanel> { Panel("MainMenu", true) };
        foreach (var name in windows) menu.PanelsList.Add(Panel(name, false));
        return menu;
    }

    static MainMenuUiPanel Panel(string name, bool main)
    {
        var panel = Go(name);
        panel.AddComponent<CanvasGroup>();
        // Each panel gets a CanvasGroup, whose alpha the tests read after a fade; AdditionPanels
        // starts as an empty list, not null.
        return new MainMenuUiPanel { Panel = panel, isMainPanel = main, AdditionPanels = new List<GameObject>() };
    }
}
