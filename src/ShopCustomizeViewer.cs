/*
 * Drives the customization shop for the current ship, one category (camo, horn, flag or signal) at
 * a time. SelectCurrentType switches the category and rebuilds the list through UpdateContent.
 * UpdateContent creates a drawable per available item and selects the item in use, else the
 * default, else the first. Selected marks the choice as used in the player's ship data, toggles
 * the sound and stats panels, and saves only when something changed. Purchases go through
 * BuyHardButton, which can split a resource shortfall into a hard-currency top-up, and
 * CompleteBuy, which adds and equips the item and notifies listeners. OpenWindow adds a
 * currency-change subscription, and Close and OnDestroy remove it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;

public class ShopCustomizeViewer : BaseShopViewer {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy.
	/// </summary>
	public static ShopCustomizeViewer Instance { get; private set; }

    public ItemTypeEnum currentType { get; protected set; }
    /// <summary>
    /// Rebuilt on every UpdateContent; Selected and CompleteBuy walk it to update highlights and
    /// lock state.
    /// </summary>
    public List<BaseItemDrawable> drawables;
    public Text descriptionText;
    public GameObject playSoundPanel;
    public GameObject statsPanel;

    public CurrencyDrawable resourceCurrency;

    /// <summary>
    /// Raised with the current item from SwitchItem and after every completed purchase.
    /// </summary>
    public event SwitchItemDelegate switchEvent;

    protected void Awake()
    {
        Instance = this;

        // currentType already equals the value passed below, so SelectCurrentType skips its
        // rebuild branch and only opens the panel and sets the description.
        currentType = ItemTypeEnum.Camo;
        SelectCurrentType((int)currentType);
    }

	protected override void SwitchItem()
	{
		if (switchEvent != null)
		{
			switchEvent(currentItem);
		}
	}

    public override void OpenWindow()
    {
        base.OpenWindow();

        UpdateContent();
        DrawResource();

        // The handler only redraws the resource widget.
        SingletonObject<CurrencyManager>.Instance.eventCurrencyValueChange += ChangeCurrency;
    }

    public override void UpdateContent()
    {
        base.UpdateContent();
        drawables = new List<BaseItemDrawable>();
        var ship = SingletonObject<InventoryManager>.Instance.GetCurrentShip();
        var playerItem = SingletonObject<InventoryManager>.Instance.GetPlayerCurrentShipInfoItem();

        bool isShipAvailable = SingletonObject<InventoryManager>.Instance.HasItem(ship);
        // Buy buttons are shown only when the player does not own the current ship.
        buyButtonsPanel.SwitchActive(!isShipAvailable);

        BaseShopItem currentDrawableItem = null;

        // UpdateContent relies on currentType being Camo, Horn, Flag or Signal; those are the only
        // branches that fill items.
        IEnumerable<BaseShopItem> items = null;
        {
            if (currentType == ItemTypeEnum.Camo)
            {
                items = SingletonObject<ShopManager>.Instance.GetAvailableCamos(ship);
            }
            else if (currentType == ItemTypeEnum.Horn)
            {
                items = SingletonObject<ShopManager>.Instance.GetAvailableHorns(ship);
            }
            else if (currentType == ItemTypeEnum.Flag)
            {
                items = SingletonObject<ShopManager>.Instance.GetAvailableFlags(ship);
            }
            else if (currentType == ItemTypeEnum.Signal)
            {
                items = SingletonObject<ShopManager>.Instance.GetAvailableSignalFlags(ship);
            }
        }
        // Default items first, then items that come from chests, then the rest in shop order.
        items = items.OrderByDescending(x => x.isDefault).ThenByDescending(x => x.isFromChest);
        foreach (var shopItem in items)
        {
            var row = Instantiate(drawablePrefab, content).gameObject;
            row.SwitchActive(true);
            row.transform.localScale = new Vector3(1f, 1f, 1f);
            row.name = shopItem.item.id;

            // Each row is read as a CamoItemDrawable whatever the category.
            var drawItem = row.GetComponent<CamoItemDrawable>();
            drawItem.Draw(shopItem, this);

            drawables.Add(drawItem);

            // Only for an owned ship: the first item in sorted order that the player's ship data
            // marks as used becomes the selection.
            if (isShipAvailable && currentDrawableItem == null)
            {
                var info =
                    playerItem.containsItems.Find(
                        x => x.item == shopItem.item
                        );
                if (info != null)
                {
                    if (info.isUsed)
                    {
                        currentDrawableItem = shopItem;
                    }
                }
            }
        }

        // The first default item is the fallback, and the first drawable after that, so at least
        // one item must be available.
        if (currentDrawableItem == null) //auto select if not specified
        {
            foreach (var drawable in drawables)
            {
                if (drawable.ShopItem.isDefault)
                {
                    currentDrawableItem = drawable.ShopItem;
                    break;
                }
            }
        }
        // forse is passed as true so the base selection runs even for an already current item.
        Selected (currentDrawableItem ?? drawables[0].ShopItem, true);
    }

    public virtual void SelectCurrentType(int i)
    {
        // Only a real change clears currentItem and rebuilds; picking the current category again
        // just reopens its panel and refreshes the text.
        if ((int)currentType != i)
        {
            currentItem = null;
            currentType = (ItemTypeEnum)i;
            UpdateContent();
            DrawResource();
        }


        if (panelManager)
        {
            panelManager.OpenPanel(i);
        }

        // The key is built from the enum name, for example "items/Horn_desc".
        descriptionText.text = I2.Loc.ScriptLocalization.Get("items/" + currentType + "_desc");
    }

    public override void Selected(BaseShopItem item, bool forse = false)
    {
        bool isSignal = (currentType == ItemTypeEnum.Signal);
		base.Selected(item, forse);
        currentItem = item;

        foreach (var drawable in drawables)
        {
            drawable.Selected(drawable.ShopItem == item);
        }

        var info = SingletonObject<InventoryManager>.Instance.GetPlayerInfoItem(
                     SingletonObject<InventoryManager>.Instance.GetCurrentShip()
                 );
        bool isChange = false;

        // Only entries of the current category are checked.
        var infos = info.containsItems.Where(i => i.item.itemType == currentType);
        foreach (var inf in infos)
        {
            // For camo, horn and flag exactly the selected item ends up used. Example: camo A is
            // used and B is picked, so A is cleared, B is set and isChange becomes true.
            if (!isSignal)
            {
                
                if (inf.item.id == currentItem.item.id && !inf.isUsed)
                {
                    inf.isUsed = true;
                    isChange = true;
                }
                else if (inf.item.id != currentItem.item.id && inf.isUsed)
                {
                    inf.isUsed = false;
                    isChange = true;
                }
            } 
            else
            {
                // Signals are only ever switched on here, so several signals can be in use at
                // once.
                if (inf.item.id == currentItem.item.id && !inf.isUsed)
                {
                    isChange = true;
                    inf.isUsed = true;
                }
            }
        }



        playSoundPanel.SwitchActive(currentType == ItemTypeEnum.Horn && !currentItem.isDefault);
        // The && chain stops before the FlagInventoryItem cast unless the category is Flag or
        // Signal and the item is not default.
        statsPanel.SwitchActive((currentType == ItemTypeEnum.Flag || currentType==ItemTypeEnum.Signal) && !currentItem.isDefault && ((currentItem.item as FlagInventoryItem).values.Length>0));
        if (statsPanel.activeInHierarchy)
        {
            FlagInventoryItem flag = currentItem.item as FlagInventoryItem;
             characteristicViewer.CreateAutoCounters(SingletonObject<InventoryManager>.Instance.GetPlayerCurrentShipInfoItem(), flag.values);
        }
        

		// Horns play their sound as soon as they are selected, including during UpdateContent's
		// automatic selection.
		if (currentType == ItemTypeEnum.Horn)
		{
			PlaySound();
		}

		if (isChange)
		{
			SingletonObject<InventoryManager>.Instance.SavePlayerItems();
		}
    }

    public override void BuyHardButton()
    {
        CurrencyCost cost = null;

        // A hard-currency price, if present, goes to the base purchase. Otherwise the resource
        // price is used, and with no resource price nothing happens.
        if (currentType == ItemTypeEnum.Camo || currentType == ItemTypeEnum.Flag || currentType == ItemTypeEnum.Horn) //resource and hard
        {
            cost = currentItem.cost.GetCost(CurrencyType.Hard, 0);
            if (cost != null)
            {
                base.BuyHardButton();
                return;
            }

            cost = currentItem.cost.GetResourceCost();
            if (cost == null)
            {
                return;
            }

            if (SingletonObject<CurrencyManager>.Instance.HaveMoneyForCost(cost))
            {
                BuyAction(cost);
            }
            else
            {
                // Shortfall case: the player pays all of the resource they hold, plus the missing
                // part converted at hardConvertCource. Example: cost 100, held 70, rate 2 gives 70
                // resource and 60 hard. The hard amount is truncated, so a rate of 0.5 with 3
                // missing gives 1.
                ObscuredInt resourceCost = SingletonObject<CurrencyManager>.Instance.GetCurrency(cost.type).value;
                CurrencyCost resource = new CurrencyCost(cost.type, resourceCost);

                float hardCost = (((int)cost.cost - (int)resourceCost) * SingletonObject<CurrencyManager>.Instance.GetCurrency(cost.type).hardConvertCource);
                CurrencyCost hard = new CurrencyCost(CurrencyType.Hard, (int)hardCost);

                SingletonObject<MessageBoxManager>.Instance.ShowDoublePriceRequestMessage(
                    I2.Loc.ScriptLocalization.Get("common/WARNING"),
                    I2.Loc.ScriptLocalization.Get("BUY_ITEM_DOUBLE_REQUEST"),
                    () =>
                    {
                        // On OK the item is granted through CompleteBuy with the resource part,
                        // and the hard part is spent afterwards; Cancel does nothing.
                        CompleteBuy(resource);
                        SingletonObject<CurrencyManager>.Instance.SpendCurrencyCost(hard, true);
                    }, () => { }, resource, hard, "common/OK", "common/CANCEL");
            }
        }
        else
        {
            base.BuyHardButton();
        }

    }

    protected override void CompleteBuy(CurrencyCost cost)
    {
        // The ship's data is fetched before the item is added. isUsed is set after the clearing
        // loop, so the bought item stays equipped even if that loop cleared it.
        var playerItem = SingletonObject<InventoryManager>.Instance.GetPlayerInfoItem(SingletonObject<InventoryManager>.Instance.GetCurrentShip());
        var item = SingletonObject<InventoryManager>.Instance.AddItemToShip(SingletonObject<InventoryManager>.Instance.GetCurrentShip(), currentItem.item, 1, 1);
		// Other signals stay in use, as in Selected.
		if (currentItem.item.itemType != ItemTypeEnum.Signal)
		{
			foreach (var info in playerItem.containsItems)
			{
				if (currentItem.item.itemType == info.item.itemType && info.isUsed)
				{
					info.isUsed = false;
				}
			}
		}
        item.isUsed = true;
		UpdatePrice(currentItem);
		base.CompleteBuy(cost);
        if (switchEvent != null)
        {
            switchEvent(currentItem);
        }

        // EliteViewer is told of the change with a null argument.
        EliteViewer.Instance.OnUpgrade(null);

        // Only the bought item's drawable refreshes its lock.
        foreach (var drawable in drawables)
        {
            if (drawable.ShopItem == currentItem)
            {
                drawable.UpdateLock();
            }
        }
        SingletonObject<InventoryManager>.Instance.SavePlayerItems();
    }

    public void PlaySound()
    {
        if (currentType == ItemTypeEnum.Horn)
        {
            // The as-cast yields null for anything that is not a HornInventoryItem, and then
            // nothing plays.
            HornInventoryItem item = currentItem.item as HornInventoryItem;

            if (item)
            {
                SingletonObject<SoundManager>.Instance.PlayOneSourceSound(item.sound);
            }
        }
    }

    public void DrawResource()
    {
        if (resourceCurrency)
        {
            if (currentType == ItemTypeEnum.Flag)
            {
                resourceCurrency.Draw(SingletonObject<CurrencyManager>.Instance.GetCurrency(CurrencyType.Flag));
            }
            else if (currentType == ItemTypeEnum.Camo)
            {
                resourceCurrency.Draw(SingletonObject<CurrencyManager>.Instance.GetCurrency(CurrencyType.Paint));
            }
            else if (currentType == ItemTypeEnum.Horn)
            {
                resourceCurrency.Draw(SingletonObject<CurrencyManager>.Instance.GetCurrency(CurrencyType.Horn));
            }
            else
            {
                resourceCurrency.gameObject.SwitchActive(false);
            }
        }
    }

    /// <summary>
    /// Type and value are ignored; any currency change redraws the widget.
    /// </summary>
    protected void ChangeCurrency(CurrencyType type, int value)
    {
        DrawResource();
    }

    public void Close()
    {
        PreviewPlayer.ResetCamera();
        SingletonObject<MainMenuWindowsBase>.Instance.GoMain();

        SingletonObject<CurrencyManager>.Instance.eventCurrencyValueChange -= ChangeCurrency;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Guarded in case the CurrencyManager instance is already gone when this object is
        // destroyed.
        if (SingletonObject<CurrencyManager>.Instance != null)
            SingletonObject<CurrencyManager>.Instance.eventCurrencyValueChange -= ChangeCurrency;
        Instance = null;
    }
}
