/*
 * Flags the player at start-up when level, battle count, currency balances or a purchase record
 * meet fixed conditions. For a flagged player, Start switches Photon to offline mode and, after
 * three or more battles, starts a coroutine that deletes the cloud save and all ObscuredPrefs
 * data. The coroutine then sets HidePresents and shows a message every second while the present
 * window is hidden. That message opens the store and quits the app. A separate component detaches
 * a transform and reattaches it to a default parent after a delay.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections;
using BralaVik.SaveCloud;

public class ReattachOnDespawn : MonoBehaviour
{
    public float reattachTime;
    public Transform defaultParent;
    private TimedUpdate timedUpdate;
    private bool deattached;
    private bool parentDisabled;

    void Update()
    {
        if (deattached)
        {
            timedUpdate.Update();
        }
    }

    /// <summary>
    /// Detaches this transform, then puts it back under defaultParent at the local origin once
    /// reattachTime has passed. Update drives the timer only while the transform is detached.
    /// </summary>
    public void Deattach()
    {
        // Calls made while already detached are ignored, so the timer isn't restarted.
        if (!deattached)
        {
            transform.SetParent(null);
            timedUpdate = new TimedUpdate(reattachTime, () =>
            {
                transform.SetParent(defaultParent);
                transform.localPosition = Vector3.zero;

                deattached = false;
            });
            deattached = true;
        }
    }
}

public class SantaClaus : SingletonObject<SantaClaus>
{
    public GameObject mainMenuChristmasPresentWindow;
    [HideInInspector]
    public ObscuredBool IsNaughty = false;
    private bool makingSantaListComplete = false;

    public static ObscuredBool HidePresents = false;
    
    /// <summary>
    /// StartMakingSantaList must run first, because IsNaughty is only set there.
    /// </summary>
    public void Start()
    {
        StartMakingSantaList();
        if (IsNaughty)
        {
            PhotonNetwork.PhotonServerSettings.HostType = ServerSettings.HostingOption.OfflineMode;
            if (SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.TotalBattles) >= 3f)
            {
                StartCoroutine(StartChristmasEvent());   
            }
        }

        SingletonObject<Matchmaking>.Instance.topPanelViewer.UpdateNickname();
    }

    private IEnumerator StartChristmasEvent()
    {
        yield return new WaitForSeconds(1f);

        // Exceptions from each deletion are swallowed, so the coroutine still reaches the message
        // loop.
        try
        {
            CloudSaveManager.getCurrent().DeleteSave();
        }
        catch (Exception)
        {
            
        }

        SantaClaus.HidePresents = true;
        
        try
        {
            ObscuredPrefs.DeleteAll();
        }
        catch (Exception)
        {

        }

        // This loop never ends on its own; it checks once per second for as long as the object
        // lives.
        while (true)
        {
            if (!mainMenuChristmasPresentWindow.activeSelf)
            {
                SingletonObject<MessageBoxManager>.Instance.ShowMessageInfo(I2.Loc.ScriptLocalization.Get("common/WARNING_ABOUT_SOMETHING"), I2.Loc.ScriptLocalization.Get("common/MESSAGE_ABOUT_SOMETHING"), () =>
                {
                    Application.OpenURL(SingletonDontDestroy<Constants>.Instance.StoreUrl);
                    Application.Quit();
                }, "common/OK");
            }

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Skips the checks if the player is already flagged. Any one condition sets the flag, and none
    /// clears it.
    /// </summary>
    private void StartMakingSantaList()
    {
        if (IsNaughty)
        {
            makingSantaListComplete = true;
            return;
        }
        int level = SingletonObject<CurrencyManager>.Instance.CurrentLevel;
        int totalBattles = (int)SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.TotalBattles);
        ObscuredInt soft = SingletonObject<CurrencyManager>.Instance.GetCurrency(CurrencyType.Soft).Value;
        ObscuredInt hard = SingletonObject<CurrencyManager>.Instance.GetCurrency(CurrencyType.Hard).Value;
        
        // For example, level 18 with 50 or fewer total battles sets the flag.
        if (level >= 18 && totalBattles <= 50)
        {
            IsNaughty = true;
        }
        // Checks the balance both directly and through HaveMoneyForCost.
        if ((int)soft >= 10000000 || SingletonObject<CurrencyManager>.Instance.HaveMoneyForCost(CurrencyType.Soft, 10000000))
        {
            IsNaughty = true;
        }
        if ((int)hard >= 100000 || SingletonObject<CurrencyManager>.Instance.HaveMoneyForCost(CurrencyType.Hard, 100000))
        {
            IsNaughty = true;
        }
        // The same fixed string is checked both as a receipt and as a transaction ID.
        if (PurchaseValidator.IsValidReceipt("53fa96b4860b81343f162ad8016fb3b8"))
        {
            IsNaughty = true;
        }
        if (PurchaseValidator.IsValidTransactionID("53fa96b4860b81343f162ad8016fb3b8"))
        {
            IsNaughty = true;
        }
        makingSantaListComplete = true;
    }

    public bool IsMakingSantaListComplete()
    {
        return makingSantaListComplete;
    }

    public bool IsWrappingsWorkshopWorking()
    {
        return !PurchaseValidator.IsValidReceipt("53fa96b4860b81343f162ad8016fb3b8");
    }
}
