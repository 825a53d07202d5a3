/*
 * Creates the singletons and scene objects that the economy tests need. Every component is added
 * while its object is inactive, so setup callbacks run before the component wakes. Economy makes
 * the clock, settings, sound and a currency manager with five currencies and two ranks. Menu makes
 * a hangar tutorial viewer and a menu with one panel per id. Balance and CurrentWindow read back
 * through the singletons those builders made, so they need Economy or Menu to have run earlier in
 * the same test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Builds the economy objects of the main-menu scene the way the scene holds them.</summary>
public static class EconomyBScene
{
    /// <summary>Adds T to a new object with its inspector fields set before Awake, as a scene does.</summary>
    public static T Add<T>(string name, Action<T> setup = null) where T : Component
    {
        // Passes a fresh, active GameObject to the overload below, so the component wakes as soon
        // as setup returns.
        return Add(new GameObject(name), setup);
    }

    public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
    {
        // Remembers the object's own active flag so it can be restored. An object that is already
        // inactive stays inactive, and its component does not wake here.
        bool active = go.activeSelf;
        // While the object is inactive, Unity holds back Awake and OnEnable of the new component,
        // so setup can fill fields those callbacks read.
        go.SetActive(false);
        T component = go.AddComponent<T>();
        if (setup != null) setup(component);
        // Turning the object back on runs Awake and OnEnable with setup's values already in place,
        // but only if the object was active to begin with.
        go.SetActive(active);
        return component;
    }

    /// <summary>
    /// Adds T directly to a new child of parent, without the inactive step. It is used for parts
    /// such as Image, Text or Button that need nothing set before they wake.
    /// </summary>
    public static T Child<T>(Transform parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>Clock, currencies (Soft, Hard, Premium as fake, FreeSpin, Expirience), ranks, settings and sound.</summary>
    public static CurrencyManager Economy(int soft = 0, int hard = 0)
    {
        // ServerTiming and Settings are made first, so they already exist when CurrencyManager
        // wakes inside Add.
        Add<ServerTiming>("ServerTiming");
        Add<Settings>("Settings");
        MenusScene.Sound();
        return Add<CurrencyManager>("CurrencyManager", c =>
        {
            c.currencies = new List<Currency>
            {
                new Currency(CurrencyType.Soft, soft), new Currency(CurrencyType.Hard, hard),
                new Currency(CurrencyType.Premium, 0) { isFake = true }, new Currency(CurrencyType.FreeSpin, 0),
                new Currency(CurrencyType.Expirience, 0),
            };
            // Rank 1 needs no Expirience. Rank 2 needs 100 and pays 5 Hard on level-up.
            c.rankSettings = new List<RankInfo>
            {
                new RankInfo { rankNameTerm = "1", needExpirience = 0 },
                new RankInfo { rankNameTerm = "2", needExpirience = 100, levelupReward = new[] { new CurrencyCost(CurrencyType.Hard, 5) } },
            };
        });
    }

    public static int Balance(CurrencyType type)
    {
        // Reads from the CurrencyManager singleton, so Economy must already have run in this test.
        return SingletonObject<CurrencyManager>.Instance.GetCurrency(type).Value;
    }

    public static CurrencyDrawable Drawable(Transform parent, string name)
    {
        // The icon and value children are wired into the drawable's fields. The Button lets
        // callers use the drawable as a clickable control, as the roulette spin button does.
        var drawable = Child<CurrencyDrawable>(parent, name);
        drawable.icon = Child<Image>(drawable.transform, "icon");
        drawable.value = Child<Text>(drawable.transform, "value");
        drawable.gameObject.AddComponent<Button>();
        return drawable;
    }

    /// <summary>Main menu with a main panel and one panel per id, and the hangar hints it calls.</summary>
    public static MainMenuWindowsBase Menu(params string[] panelIds)
    {
        Add<HangarTutorialViewer>("HangarTutorial", h =>
        {
            h.arrowMessage = new GameObject("arrow");
            h.artilleryHint = new GameObject("hint");
        });
        return Add<MainMenuWindowsBase>("Menu", m =>
        {
            // MainMenu always comes first and is the only main panel. Each given id gets its own
            // panel object with a CanvasGroup. For example, Menu("A") gives the panels MainMenu
            // and A.
            m.PanelsList = new[] { "MainMenu" }.Concat(panelIds).Select(id =>
            {
                var panel = new GameObject(id);
                panel.AddComponent<CanvasGroup>();
                return new MainMenuUiPanel { Panel = panel, isMainPanel = id == "MainMenu", AdditionPanels = new List<GameObject>() };
            }).ToList();
        });
    }

    public static string CurrentWindow()
    {
        return SingletonObject<MainMenuWindowsBase>.Instance.GetCurrentPanel().GetPanelId();
    }

    public static T Item<T>(string id) where T : InventoryItem
    {
        // The item's id equals its object name and is set before the item wakes.
        return Add<T>(id, i => i.id = id);
    }
}
