/*
 * Runs the in-app purchase packs. At start it decides which packs the menu rotator offers, and it
 * fills a pack's window with contents, price and timer. It starts purchases and grants a pack when
 * the purchase callback confirms it. Awake sets Instance and gives each pack a packId equal to its
 * index, and windows, the rotator and IsPackAvailable all refer to packs by that id. openedItem is
 * shared state: OpenWindow sets it, BuyButton buys it, and OnPurchase or ForceOpen replace it
 * before Open grants it.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OrbCreationExtensions;
using UnityEngine;

public class SpecialPackage : MonoBehaviour
{
    [Serializable]
    public class PackItem
    {
        public InventoryIAPItem item;
        public string description;

        public bool ShowInRotator;
        internal int packId;
        public bool isEnabled = true;
        [Header("Hangar only")]
        public GameObject menuShortcut;
        public GameObject window;
        public Button buyButton;
    }

    public PackItem[] items;
    /// <summary>
    /// The pack currently shown or being granted. It is null until a window is opened or a purchase
    /// matches a pack.
    /// </summary>
    PackItem openedItem;

    /// <summary>
    /// Callback from the last OpenWindow call. It stays set until the next OpenWindow, so a later
    /// grant in Open runs it instead of the default message.
    /// </summary>
    Action OnConfirmAction;

    public static SpecialPackage Instance { get; private set; }

    void Awake()
    {
        Instance = this;

        // Ids follow array order, so reordering items changes which id opens which pack.
        for (int i = 0; i < items.Length; i++)
        {
            items[i].packId = i;
        }
    }

    void Start()
    {
        // Paired with the unsubscribe in OnDisable.
        SingletonObject<IAPManager>.Instance.OnPurchase += OnPurchase;

        foreach (PackItem packItem in items)
        {
            // Every window is hidden, disabled packs included, because this runs before the
            // isEnabled check.
            if(packItem.window)
                packItem.window.SwitchActive(false);

            if (!packItem.isEnabled) continue;

            // The timer is started before the checks below so that the remaining-time test can
            // read it.
            if (packItem.item.timedHours > 0)
            {
                SingletonObject<PlayerInfo>.Instance.TryInitPackageTimer(packItem.item.IAPKey, packItem.item.timedHours);
            }

            // The first matching branch decides visibility. A zero showFromRank or showUntilRank
            // turns that bound off. For example, showFromRank 5 and showUntilRank 10 allow levels
            // 5 to 9.
            bool showInRotator;
            if (SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.TotalBattles) < packItem.item.showFromScene)
            {
                showInRotator = false;
            }
            else if (packItem.item.showFromRank != 0 && SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.Level) < packItem.item.showFromRank)
            {
                showInRotator = false;
            }
            else if (packItem.item.showUntilRank != 0 && SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.Level) >= packItem.item.showUntilRank)
            {
                showInRotator = false;
            }
            else if (SingletonObject<PlayerInfo>.Instance.isIAPBought(packItem.item.IAPKey))
            {
                showInRotator = false;
            }
            else if (packItem.item.timedHours > 0)
            {
                if (SingletonObject<PlayerInfo>.Instance.GetRemainingPackageTimer(packItem.item.IAPKey).TotalSeconds < 0)
                {
                    showInRotator = false;
                }
                else
                {
                    // Writes the remaining time into the shortcut's "timer" child when that child
                    // exists.
                    var timerTransform = packItem.menuShortcut.transform.Find("timer");
                    if (timerTransform)
                    {
                        timerTransform.GetComponent<Text>().text = SingletonObject<PlayerInfo>.Instance.GetRemainingStarterPackageTimerAsString(packItem.item.IAPKey);
                    }
                    showInRotator = true;
                }
            }
            else if (packItem.item.excludePack != null && items.Any(x => x.item == packItem.item.excludePack && x.ShowInRotator))
            {
                showInRotator = false;
            }
            else if (packItem.item.ifNotPaid && SingletonObject<PlayerInfo>.Instance.IsPaidUser)
            {
                showInRotator = false;
            }
            else
            {
                showInRotator = true;
            }

            packItem.ShowInRotator = showInRotator;

            // The shortcut's visibility mirrors the rotator decision.
            if (packItem.menuShortcut)
                packItem.menuShortcut.SetActive(showInRotator);
        }
    }

    /// <summary>
    /// True only for a pack with this id that Start marked for the rotator and that Open has not
    /// granted since.
    /// </summary>
    public bool IsPackAvailable(int packId)
    {
        var item = items.FirstOrDefault(x => x.packId == packId && x.ShowInRotator);

        return item != null;
    }

    void OnDisable()
    {
        SingletonObject<IAPManager>.Instance.OnPurchase -= OnPurchase;
    }

    /// <summary>
    /// Only starts the purchase. Granting happens later in OnPurchase once the store reports
    /// success.
    /// </summary>
    public void BuyButton()
    {
        if (openedItem != null && SingletonObject<IAPManager>.Instance.BuyProductID(openedItem.item.IAPKey))
        {
        }
    }

    public void OpenWindowDelayed(int id, float seconds)
    {
        StartCoroutine(Delay(id, seconds));
    }

    IEnumerator Delay(int id, float seconds)
    {
        // Realtime wait, so the delay also elapses while Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(seconds);

        OpenWindow(id);
    }

    public void OpenWindow(int id = 0)
    {
        OpenWindow(id, null);
    }

    /// <summary>
    /// Opens with a null callback, which clears any confirm action stored earlier.
    /// </summary>
    public void OpenWindow(GameObject shortcut)
    {
        foreach (var pack in items)
        {
            if (pack.menuShortcut == shortcut)
            {
                OpenWindow(pack.packId, null);
                break;
            }
        }
    }

    public void OpenWindow(int id, Action OnConfirm)
    {
        // Runs before the id lookup, so the RotateWindows screen opens even when no pack has this
        // id.
        SingletonObject<MainMenuWindowsBase>.Instance.OpenWindow("RotateWindows"); // Открываем, чтоб избежать багов

        // Assigned before the lookup, so an unknown id still replaces the stored callback.
        OnConfirmAction = OnConfirm;

        openedItem = items.FirstOrDefault(x => x.packId == id);
        if (openedItem == null) return;

        // A window without a ShipItemDrawable is filled as a currency pack. One with a
        // ShipItemDrawable shows the ship through PackDrawable.
        if (openedItem.window != null)
        {
            openedItem.window.SwitchActive(true);
            var shipDrawable = openedItem.window.GetComponentInChildren<ShipItemDrawable>();

            Transform child = null;

            child = openedItem.window.transform.FindFirstChildWithName("Description");

            // The description text is replaced only when a localization term is set.
            if (child && openedItem.description != string.Empty)
                child.GetComponent<Text>().text = ScriptLocalization.Get(openedItem.description);

            if (shipDrawable == null)
            {
                var packIAPItem = openedItem.item as PackIAPItem;

                if (packIAPItem != null)
                {
                    foreach (var cost in packIAPItem.currencies)
                    {
                        if (cost.type == CurrencyType.Soft)
                        {
                            child = openedItem.window.transform.FindFirstChildWithName("softCount");
                        }
                        else if (cost.type == CurrencyType.Hard)
                        {
                            child = openedItem.window.transform.FindFirstChildWithName("hardCount");
                        }
                        else if (cost.type == CurrencyType.Premium)
                        {
                            child = openedItem.window.transform.FindFirstChildWithName("vipCount");
                        }
                        else if (cost.type == CurrencyType.FreeSpin)
                        {
                            child = openedItem.window.transform.FindFirstChildWithName("spinCount");
                        }

                        if (child != null)
                        {
                            child.GetComponent<CurrencyDrawable>().Draw(cost);
                        }
                    }

                    // Runs after the currency loop, so the premium day count overwrites anything
                    // the loop drew into vipCount.
                    if (packIAPItem.premiumDayCount > 0)
                    {
                        child = openedItem.window.transform.FindFirstChildWithName("vipCount");
                        if (child != null)
                        {
                            child.GetComponent<CurrencyDrawable>().Draw(CurrencyType.Premium, packIAPItem.premiumDayCount);
                        }
                    }
                }


                if (openedItem.item.timedHours > 0)
                {
                    child = openedItem.window.transform.FindFirstChildWithName("timer");
                    if (child)
                    {
                        child.GetComponent<Text>().text = SingletonObject<PlayerInfo>.Instance.GetRemainingStarterPackageTimerAsString(openedItem.item.IAPKey);
                    }
                }

                // The store price string comes from IAPManager for this pack's key.
                child = openedItem.window.transform.FindFirstChildWithName("price");
                if (child)
                {
                    child.GetComponent<Text>().text = SingletonObject<IAPManager>.Instance.GetProductPrice(openedItem.item.IAPKey);
                }

                // CrossedPrice shows the price raised by fakePercent, and Percent shows that
                // number with a sign. A fakePercent of 50 displays "50%".
                child = openedItem.window.transform.FindFirstChildWithName("CrossedPrice");
                if (child)
                {
                    child.GetComponent<Text>().text = SingletonObject<IAPManager>.Instance.GetProductPriceIncreasedBy(openedItem.item.IAPKey, openedItem.item.fakePercent);
                }

                child = openedItem.window.transform.FindFirstChildWithName("Percent");
                if (child)
                {
                    child.GetComponent<Text>().text = openedItem.item.fakePercent + "%";
                }
            }
            else
            {
                shipDrawable.gameObject.SwitchActive(true);
                shipDrawable.DrawShip(openedItem.item.item as ShipInventoryItem);
                var packDrawable = shipDrawable.GetComponent<PackDrawable>();
                packDrawable.Draw(shipDrawable, openedItem.item);

                // The timer image is shown only for timed packs, and the text is filled only then.
                var timer = openedItem.window.transform.FindFirstChildWithName("timerImage");
                if(timer)
                {
                    timer.gameObject.SwitchActive(openedItem.item.timedHours > 0);

                    if (openedItem.item.timedHours > 0)
                    {
                        child = openedItem.window.transform.FindFirstChildWithName("timer");
                        if (child)
                        {
                            child.GetComponent<Text>().text = SingletonObject<PlayerInfo>.Instance.GetRemainingStarterPackageTimerAsString(openedItem.item.IAPKey);
                        }
                    }
                }

                packDrawable.withBack = false;
                // The lambda reads the openedItem field when it runs, so it hides whichever pack
                // is open at that moment. Unlike Close, it does not call GoMain.
                packDrawable.OnClickAction = () => openedItem.window.SwitchActive(false);
            }
        }

        if (openedItem.buyButton != null)
        {
            // The click goes to BuyButton, which buys whatever openedItem holds at click time.
            openedItem.buyButton.SetOnClickListener(BuyButton);
        }
    }

    /// <summary>
    /// Hides the open pack's window, if any, then returns to the main menu.
    /// </summary>
    public void Close()
    {
        if (openedItem != null && openedItem.window)
        {
            openedItem.window.SwitchActive(false);
        }
        SingletonObject<MainMenuWindowsBase>.Instance.GoMain(false);
    }

    /// <summary>
    /// OnPurchaseTest decides success and outputs the product id. The matching pack becomes
    /// openedItem and is granted, then its pending purchase is confirmed. Products that match no
    /// pack are not confirmed here.
    /// </summary>
    public void OnPurchase(Product product, bool success, string info)
    {
        var productId = string.Empty;
        if (IAPManager.OnPurchaseTest(product, success, info, out productId))
        {
            openedItem = items.FirstOrDefault(x => x.item.IAPKey == productId);
            if (openedItem != null)
            {
                Open();
                SingletonObject<IAPManager>.Instance.ConfirmPendingPurchase(product);
            }
        }
    }

    /// <summary>
    /// Grants the pack with this key even if it was already bought, and returns false when no pack
    /// matches.
    /// </summary>
    public bool ForceOpen(string key)
    {
        foreach (var item in items)
        {
            if (item.item.IAPKey == key)
            {
                openedItem = item;
                Open(true);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Without forced, a pack already recorded as bought grants nothing. A repeated callback for
    /// the same key therefore changes no state.
    /// </summary>
    void Open(bool forced = false)
    {
        if (!forced && SingletonObject<PlayerInfo>.Instance.isIAPBought(openedItem.item.IAPKey)) return;

        // Recorded as bought before the UI changes, then removed from the rotator and the menu.
        SingletonObject<PlayerInfo>.Instance.setIAPBought(openedItem.item.IAPKey);

        openedItem.ShowInRotator = false;
        SingletonDontDestroy<WindowRotator>.Instance.RemovePack(openedItem.packId);

        if (openedItem.menuShortcut)
            openedItem.menuShortcut.SetActive(false);
        
        SingletonObject<MainMenuWindowsBase>.Instance.GoMain(false);
        openedItem.window.SwitchActive(false);

        // A stored confirm callback replaces the message box. Otherwise the message names the pack
        // by its localized nameTerm, or by IAPKey when nameTerm is empty.
        if (OnConfirmAction != null)
            OnConfirmAction();
        else if (SingletonObject<MessageBoxManager>.Instance != null)
            SingletonObject<MessageBoxManager>.Instance.ShowMessageInfo(
                     ScriptLocalization.Get("You got"),
                     ScriptLocalization.Get("You got") + ": " + (openedItem.item.nameTerm == string.Empty ? openedItem.item.IAPKey : ScriptLocalization.Get(openedItem.item.nameTerm)),
                     () =>
                     {
                         SingletonObject<MainMenuWindowsBase>.Instance.GoMain(false);
                     },
                     "common/OK"
             );

        Debug.LogWarning("Adding IAP: " + openedItem.item.IAPKey);
		// The analytics event carries the IAP key under "SCU" and the app version. "forced" is
		// added only for forced grants.
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add("SCU", openedItem.item.IAPKey);
		eventData.Add("Version", Application.version);
        if (forced)
        {
            eventData.Add("forced", true);
        }
        Analytics.CustomEvent("IAP", eventData);
    }
}
