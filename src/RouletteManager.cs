/*
 * Runs a prize wheel. CreateRoulette lays out one slice per weighted loot entry, and Update spins
 * the wheel with falling speed while a lever swings and an arrow ticks at each slice; when the
 * wheel stops, the slice under its rotation is awarded. BuyIapButton uses a free spin if one is
 * left and otherwise starts the in-app purchase. A passing purchase reaches OnIAPPurchase, which
 * goes through CompleteBuy to Spin. RouletteViewer calls OpenWindow and PanelClose, which add and
 * remove the purchase handler. The flags LeverPreRotate, StopLever and SpinStartFlag decide which
 * phase Update runs each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using I2.Loc;
using UnityEngine.Purchasing;

public class RouletteManager : SingletonObject<RouletteManager> 
{
    public Transform Arrow;
    public GameObject SeparatorPref;
    public Transform RuletteGO;
    public GameObject ItemPref;
    public WeightedLootTable RouletteChest;
    public Button SpinButton;
    public AudioClip RewardSound;
    public AudioClip SpinSound;
    public AudioClip LeverSound;
    public GameObject BlockerPanel;
    private AudioSource SpinPlaySound;
    public IAPItem IAPLucky;
    public GameObject RouletteButtonOnMain;
    public Button RouletteButtonInPanelSwitcher;
    private CurrencyDrawable currencyDrawable;

    public GameObject BlinkingButtonBack;

    private Vector3 ArrowTopPosition;
    private Vector3 ArrowStartPosition;

    public Transform ArrowRoot;
    private Boolean purchaseHandlerSubscribed = false;

    private void Start()
    {
        CreateRoulette(RouletteChest);
        currencyDrawable = SpinButton.GetComponent<CurrencyDrawable>();
        CheckRouletteAvailable();
        ArrowStartPosition = Vector3.zero;
        ArrowTopPosition = ArrowStartPosition + Vector3.up * 10;
    }

    public void CheckRouletteAvailable()
    {
        // Level 3 or higher shows both entry buttons.
        RouletteButtonOnMain.SetActive(SingletonObject<CurrencyManager>.Instance.CurrentLevel >= 3);
        RouletteButtonInPanelSwitcher.gameObject.SetActive(SingletonObject<CurrencyManager>.Instance.CurrentLevel >= 3);
    }

    /// <summary>
    /// The purchase handler is subscribed only once, guarded by purchaseHandlerSubscribed. PanelClose
    /// unsubscribes and clears it, so repeated open/close cycles do not stack handlers.
    /// </summary>
    void UpdateParams()
    {
        Debug.Log("UpdateParams!");
        if (purchaseHandlerSubscribed == false)
        {
            SingletonObject<IAPManager>.Instance.OnPurchase += OnIAPPurchase;
            purchaseHandlerSubscribed = true;
        }
        // With free spins left, the button shows the localized free word and the count, such as
        // "(2)". Otherwise it shows the IAP price.
        if (SingletonObject<CurrencyManager>.Instance.HaveMoneyForCost(CurrencyType.FreeSpin, 1))
            currencyDrawable.DrawIAP(ScriptLocalization.Get("common/FREE") + " (" + SingletonObject<CurrencyManager>.Instance.GetCurrency(CurrencyType.FreeSpin).Value + ")");
        else
            currencyDrawable.DrawIAP(IAPLucky);
    }

    public void PanelClose()
    {
        Debug.Log("OnDisable!");
        SingletonObject<IAPManager>.Instance.OnPurchase -= OnIAPPurchase;
        purchaseHandlerSubscribed = false;
    }

    /// <summary>
    /// Spends a free spin only when the count is positive, so a paid spin takes nothing here. It
    /// then redraws the button for whatever remains.
    /// </summary>
    public void SubFreeSpin()
    {
        if ((int)SingletonObject<CurrencyManager>.Instance.GetCurrency(CurrencyType.FreeSpin).Value > 0)
            SingletonObject<CurrencyManager>.Instance.SpendCurrencyValue(CurrencyType.FreeSpin, 1);
        
        if (!SingletonObject<CurrencyManager>.Instance.HaveMoneyForCost(CurrencyType.FreeSpin, 1))
            currencyDrawable.DrawIAP(IAPLucky);
        else
            currencyDrawable.DrawIAP(ScriptLocalization.Get("common/FREE") + " (" + SingletonObject<CurrencyManager>.Instance.GetCurrency(CurrencyType.FreeSpin).Value + ")");
    }
 

    /// <summary>
    /// angle is one slice's width in degrees. AngleCounter is the rotation built up since the last
    /// tick.
    /// </summary>
    bool SpinStartFlag;
    float angle;
    float AngleCounter;
    float RotateSpeed;
    public Transform Lever;
    /// <summary>
    /// Speed lost per second, in degrees per frame.
    /// </summary>
    const float SLOW_SPEED = 2;

    void Update()
    {
        // First phase: the lever turns 15 degrees per frame until its Euler z is below 90, then
        // snaps to 90.
        if (LeverPreRotate)
        {
            Lever.Rotate(Vector3.forward, -15);
            if (Lever.transform.eulerAngles.z < 90 && Lever.transform.eulerAngles.z > -90)
            {
                Lever.transform.rotation = Quaternion.Euler(0, 0, 90);
                LeverPreRotate = false;
                StopLever = false;


                // Estimates the frames left until the wheel stops from this frame's time. At speed
                // 20 and deltaTime 0.02 that is 20 / 0.04 = 500 frames, so the lever moves 0.36
                // degrees per frame.
                BrakingTime = RotateSpeed / (Time.deltaTime * SLOW_SPEED);
                NeedLeverSpeed = 180 / BrakingTime;
            }
        }
        if (SpinStartFlag)
        {
            // Speed falls by 2 per second, so a start of 14 to 23 stops after about 7 to 11.5
            // seconds.
            RotateSpeed -= Time.deltaTime * SLOW_SPEED;

            RuletteGO.Rotate(Vector3.forward, RotateSpeed);

            if (!LeverPreRotate && !StopLever)
            {
                BrakingTime = RotateSpeed / (Time.deltaTime * SLOW_SPEED);
                // Recomputed every frame so the lever's remaining travel toward 270 is spread over
                // the estimated frames left.
                NeedLeverSpeed = (270 - Lever.transform.eulerAngles.z) / BrakingTime;
                Lever.Rotate(Vector3.forward, NeedLeverSpeed);
                if (Lever.transform.eulerAngles.z > -90 && Lever.transform.eulerAngles.z < 90)
                {
                    Lever.transform.rotation = Quaternion.Euler(0, 0, -90);
                    StopLever = true;
                }
            }

            // One tick per slice passed. With 8 slices (45 degrees), each 45 degrees of rotation
            // plays the spin sound and lifts the arrow 10 units; the next line eases it back.
            AngleCounter += RotateSpeed;
            if (angle < AngleCounter)
            {
                AngleCounter = 0;
                SingletonObject<SoundManager>.Instance.PlayOneSound(SpinSound);
                Arrow.localPosition = ArrowTopPosition;
            }
            Arrow.localPosition = Vector3.Lerp(Arrow.localPosition, ArrowStartPosition, Time.deltaTime * SLOW_SPEED);

            // The last frame can turn the wheel slightly backwards, because speed may go below
            // zero. Then the lever is reset, input is unblocked and the reward is given.
            if (RotateSpeed <= 0)
            {

                Lever.transform.rotation = Quaternion.Euler(0, 0, -90);
                if (SpinPlaySound != null)
                {

                    SpinPlaySound.Stop();
                    Destroy(SpinPlaySound.gameObject);
                    SpinPlaySound = null;
                }
                BlinkingButtonBack.SetActive(true);
                BlockerPanel.SetActive(false);
                SpinStartFlag = false;
                HangarTutorialViewer.Instance.BlockFlag = false;
                SpinButton.interactable = true;
                GetReward();
            }
        }
    }

    private float Radius = 200;
    private WeightedLootResult DropList;

    /// <summary>
    /// The centre of slice i lies at angle times i plus half a slice, clockwise from straight up
    /// (sine gives x, cosine gives y). Icons sit at radius 182, turned to follow the wheel. With 4
    /// entries, each slice is 90 degrees and the first centre is at 45.
    /// </summary>
    public void CreateRoulette(WeightedLootTable LootTable)
    {
        DropList = LootTable.GetDropChanceList();
        angle = 360f / DropList.content.Count;
        int count = 0;
        foreach (var element in DropList.content)
        {
            var gradAngle = angle * count;
            var targetAngle = gradAngle + angle / 2;
            var targetDirection = new Vector3(Mathf.Sin(targetAngle * Mathf.Deg2Rad), Mathf.Cos(targetAngle * Mathf.Deg2Rad), 0);

            var newItem = GameObject.Instantiate(ItemPref, RuletteGO);
            newItem.transform.localPosition = targetDirection * (Radius - 18);
            newItem.transform.rotation = Quaternion.Euler(0, 0, -targetAngle);
            // Amounts above 999 are shortened by integer division, so 1500 shows "1k" and 12000
            // shows "12k".
            String text = (int)element.amount > 999 ? (((int)element.amount)  /1000) + "k" : element.amount.ToString();
            newItem.GetComponent<Image>().sprite = element.GetContent().GetIcon();
            newItem.GetComponentInChildren<Text>().text = text;
            // Shrinks icons as slices are added: 6 entries give 1, 8 give 0.9 and 24 give 0.5.
            var scale = Mathf.Clamp01(18f / (DropList.content.Count + 12));
            newItem.transform.localScale = new Vector3(scale, scale, 0);

            count++;
        }


    }

    bool LeverPreRotate;
    float BrakingTime;
    float NeedLeverSpeed;
    bool StopLever;

    /// <summary>
    /// Ignored while a spin is running, so a second press cannot restart it or spend another free
    /// spin.
    /// </summary>
    void Spin()
    {
   
        if (!SpinStartFlag)
        {
            SubFreeSpin();
            SingletonObject<SoundManager>.Instance.PlayOneSound(LeverSound);
            LeverPreRotate = true;
            BlinkingButtonBack.SetActive(false);
            BlockerPanel.SetActive(true);
            SpinButton.interactable = false;
            // The integer overload excludes the maximum, so the start speed is 14 to 23.
            RotateSpeed = UnityEngine.Random.Range(14, 24);
            
            SpinStartFlag = true;
            HangarTutorialViewer.Instance.BlockFlag = true;
        }
    }

    /// <summary>
    /// The reward is granted in the message box callback, with the amount truncated to an int.
    /// </summary>
    public void GetReward()
    {
        var item = GetElemByAngle();
        SingletonObject<SoundManager>.Instance.PlayOneSound(RewardSound);
        SingletonObject<MessageBoxManager>.Instance.ShowItemReward(ScriptLocalization.Get("common/Reward"),
            item.GetContent().GetIcon(), (int)item.amount, () => { item.GetContent().GiveReward((int)item.amount); });
    }

    /// <summary>
    /// The slice index is the floor of the wheel's z angle divided by the slice width. With 8
    /// slices and z at 100, index 2 is chosen. Because z stays below 360, the index stays below the
    /// count.
    /// </summary>
    WeightedLootResultElement GetElemByAngle()
    {
        float gradAngle = 360f / DropList.content.Count;
        float z = RuletteGO.transform.rotation.eulerAngles.z;
        int target = (int)(z / gradAngle);
        
        return DropList.content[target];
    }

    public void OnIAPPurchase(Product product, bool success, String info)
    {
        Debug.Log("OnIAPPurchase");
        String productId;
        // Only a purchase that passes OnPurchaseTest starts a spin and confirms the pending
        // purchase; any other result is ignored.
        if (IAPManager.OnPurchaseTest(product, success, info, out productId))
        {
            CompleteBuy(null);
            SingletonObject<IAPManager>.Instance.ConfirmPendingPurchase(product);
            return;
        }
    }

    /// <summary>
    /// A purchase is started only when no free spin is left and the IAP key is set. With a free
    /// spin, the wheel starts at once.
    /// </summary>
    public virtual void BuyIapButton()
    {
        if (!SingletonObject<CurrencyManager>.Instance.HaveMoneyForCost(CurrencyType.FreeSpin, 1))
        {
            if (IAPLucky.IAPKey != null)
            {
                Debug.Log("BuyIapButton");
                SingletonObject<IAPManager>.Instance.BuyProductID(IAPLucky.IAPKey);
            }
        }
        else
        {
            CompleteBuy(null);
        }
    }
    /// <summary>
    /// Virtual, so a derived class can change what a completed buy does; the cost argument is not
    /// used here.
    /// </summary>
    protected virtual void CompleteBuy(CurrencyCost cost)
    {
        Debug.Log("CompleteBuy");
        Spin();
    }

    public void OpenWindow()
    {
        UpdateParams();
    }

}
