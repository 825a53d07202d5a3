/*
 * Shop window for ports. UpdateContent creates a drawable for each ShopManager port and picks the
 * port to show: the owned port flagged as used, else the default, else the first one. Selecting a
 * port flags it as used in the inventory when it is owned and previews it through PortApplier.
 * CompleteBuy adds the bought port, flags it, raises switchEvent and saves the inventory. Close
 * reloads PortApplier from the inventory, which replaces a previewed port that isn't owned.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ShopPortViewer : BaseShopViewer
{
    public List<BaseItemDrawable> drawables;
    public Text descriptionText;
    public PortApplier portApplier;
    
    public event SwitchItemDelegate switchEvent;

    protected void Awake() {}

    protected override void SwitchItem()
    {
        if (switchEvent != null)
            switchEvent(currentItem);
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        UpdateContent();
    }
    
    public override void UpdateContent()
    {
        base.UpdateContent();
        drawables = new List<BaseItemDrawable>();

        var shopItemList = SingletonObject<ShopManager>.Instance.ports;

        foreach (var shopItem in shopItemList)
        {
            var go = Instantiate(drawablePrefab, content);
            go.gameObject.SwitchActive(true);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.gameObject.name = shopItem.item.id;
            var drawable = go.GetComponent<PortItemDrawable>();
            drawable.Draw(shopItem, this);
            drawables.Add(drawable);

            // Only the first owned-and-used port is picked, and a currentItem kept from an earlier
            // call is left as is.
            if (currentItem == null)
            {
                var inventoryInfoItem = SingletonObject<InventoryManager>.Instance.GetAllPlayerPorts().Find(x => x.item == shopItem.item);
                if (inventoryInfoItem != null && inventoryInfoItem.isUsed)
                    currentItem = shopItem;
            }
        }

        if (currentItem == null)
        {
            // There is no break, so if several ports are marked default the last one wins.
            foreach (var drawable in drawables)
            {
                if (drawable.ShopItem.isDefault)
                    currentItem = drawable.ShopItem;
            }
        }

        // Falls back to the first drawable, and indexing throws when ShopManager has no ports.
        var shown = currentItem ?? drawables[0].ShopItem;
        var has = SingletonObject<InventoryManager>.Instance.HasItem(shown.item);
        // Buy buttons are hidden when the shown port is already owned.
        buyButtonsPanel.SwitchActive(!has);

        Selected(shown, true);
    }

    public override void Selected(BaseShopItem item, bool forse = false)
    {
        base.Selected(item , forse);

        currentItem = item;
        foreach (var drawable in drawables)
            drawable.Selected(drawable.ShopItem == item);
        
        // When the port is owned, exactly this port is flagged as used. When it is the unowned
        // default, every flag is cleared so Load falls back to the shop default. An unowned
        // non-default port leaves the flags untouched and is only previewed.
        if (SingletonObject<InventoryManager>.Instance.HasItem(currentItem.item))
        {
            foreach (var port in SingletonObject<InventoryManager>.Instance.GetAllPlayerPorts())
            {
                if (port.ItemId == currentItem.item.id)
                    port.isUsed = true;
                else
                {
                    if (port.isUsed)
                        port.isUsed = false;
                }
            }
        }
        else
        {
            if (currentItem.isDefault)
                foreach (var port in SingletonObject<InventoryManager>.Instance.GetAllPlayerPorts())
                    port.isUsed = false;
        }
        
        // The preview is updated even for unowned ports, and Close reverts it through Load.
        portApplier.SetPrefab(currentItem.item);
    }

    public override void BuyHardButton()
    {
        base.BuyHardButton();
    }

    protected override void CompleteBuy(CurrencyCost cost)
    {
        // The item is added before the flag loop, so GetAllPlayerPorts contains it and it can be
        // flagged as used.
        SingletonObject<InventoryManager>.Instance.AddPlayerItem(currentItem.item);
        foreach (var port in SingletonObject<InventoryManager>.Instance.GetAllPlayerPorts())
        {
            if (port.ItemId == currentItem.item.id)
                port.isUsed = true;
            else
            {
                if (port.isUsed)
                    port.isUsed = false;
            }
        }

        UpdatePrice(currentItem);

        base.CompleteBuy(cost);

        if (switchEvent != null)
            switchEvent(currentItem);

        foreach (var drawable in drawables)
        {
            if (drawable.ShopItem == currentItem)
                drawable.UpdateLock();
        }

        // The inventory is saved last, after the used flags and lock states are updated.
        SingletonObject<InventoryManager>.Instance.SavePlayerItems();
    }

    public void Close()
    {
        portApplier.Load();
        SingletonObject<MainMenuWindowsBase>.Instance.GoMain(false);
    }

    protected override bool HasItem(BaseShopItem item)
    {
        return SingletonObject<InventoryManager>.Instance.HasItem(item.item);
    }
}
