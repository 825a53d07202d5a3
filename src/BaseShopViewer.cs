using UnityEngine;

/// <summary>
/// A shop window: a list of item drawables, the selected item with its price, and buying it.
/// Subclasses fill the list and grant the bought item in CompleteBuy.
/// </summary>
public abstract class BaseShopViewer : BaseViewer
{
    public GameObject drawablePrefab;
    public Transform content;
    public GameObject buyButtonsPanel;
    public CharacteristicViewer characteristicViewer;
    public PanelManager panelManager;

    [Header("Price of the selected item")]
    public CurrencyDrawable priceDrawable;
    public GameObject buyButton;

    public BaseShopItem currentItem;

    public override void OpenWindow()
    {
        gameObject.SetActive(true);
    }

    /// <summary>Clears the list; the row template, if kept in it, stays.</summary>
    public virtual void UpdateContent()
    {
        foreach (Transform child in content)
        {
            if (child.gameObject != drawablePrefab) Destroy(child.gameObject);
        }
    }

    public virtual void Selected(BaseShopItem item, bool forse = false)
    {
        bool changed = item != currentItem;
        currentItem = item;
        UpdatePrice(item);
        if (changed || forse) SwitchItem();
    }

    /// <summary>Shows the price; an item owned or given by default has nothing to buy.</summary>
    public void UpdatePrice(BaseShopItem item)
    {
        bool canBuy = !item.isDefault && !HasItem(item);
        buyButton.SetActive(canBuy);
        priceDrawable.Draw(canBuy ? GetBuyCost(item) : null);
    }

    /// <summary>Buy button: the hard price if there is one, else the soft price.</summary>
    public virtual void BuyHardButton()
    {
        if (currentItem == null || currentItem.IsLocalLocked()) return;
        var cost = GetBuyCost(currentItem);
        if (cost == null) return;
        BuyAction(cost);
    }

    /// <summary>Pays and completes the purchase, or opens the bank when the money is short.</summary>
    protected void BuyAction(CurrencyCost cost)
    {
        if (SingletonObject<CurrencyManager>.Instance.HaveMoneyForCost(cost))
        {
            CompleteBuy(cost);
        }
        else if (cost.type == CurrencyType.Soft)
        {
            SingletonObject<MainMenuWindowsBase>.Instance.OpenBuySoft();
        }
        else
        {
            SingletonObject<MainMenuWindowsBase>.Instance.OpenBuyHard();
        }
    }

    /// <summary>Spends the price; subclasses grant the item before calling this.</summary>
    protected virtual void CompleteBuy(CurrencyCost cost)
    {
        SingletonObject<CurrencyManager>.Instance.SpendCurrencyCost(cost, true);
        UpdatePrice(currentItem);
    }

    protected virtual bool HasItem(BaseShopItem item)
    {
        var ship = SingletonObject<InventoryManager>.Instance.GetCurrentShip();
        return SingletonObject<InventoryManager>.Instance.GetUpgradeInShip(ship, item.item) != null;
    }

    /// <summary>Called when the shown item changes, so previews can follow.</summary>
    protected virtual void SwitchItem()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    private static CurrencyCost GetBuyCost(BaseShopItem item)
    {
        if (item.cost == null) return null;
        return item.cost.GetCost(CurrencyType.Hard) ?? item.cost.GetCost(CurrencyType.Soft);
    }
}
