/*
 * Connects the game to the Unity IAP store and turns confirmed purchases into in-game goods. Awake
 * registers every product and starts initialization, which finishes asynchronously in
 * OnInitialized. Until then controller is null, so prices fall back to defaultPrice and
 * BuyProductID refuses. A buy shows the overlay and hands off to the store, which later calls
 * ProcessPurchase or OnPurchaseFailed. Both hide the overlay and raise OnPurchase. GiveItem is the
 * single place where packs and inventory items reach CurrencyManager and InventoryManager.
 * CallFakeOnPurchase uses it too, without any store involvement.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The in-app store: registers the IAPItems' products, buys them, grants purchases whose receipt the store
/// validates and tells the listeners through OnPurchase.
/// </summary>
public class IAPManager : SingletonObject<IAPManager>, IStoreListener
{
    public List<IAPItem> IAPItems = new List<IAPItem>();
    /// <summary>Shown while the store has no price for a product; buy buttons stay disabled on it.</summary>
    public string defaultPrice = "...";
    /// <summary>Overlay shown while a purchase or a reload is in progress.</summary>
    public GameObject purchaseEffect;

    /// <summary>
    /// Raised with the product (which can be null on failure), whether the purchase succeeded, and
    /// either "Purchased" or the failure reason.
    /// </summary>
    public event Action<Product, bool, string> OnPurchase;

    private IStoreController controller;

    protected override void Awake()
    {
        base.Awake();
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Distinct registers each key once even when several IAPItems share it. Every product is
        // registered as a consumable.
        foreach (var key in IAPItems.Select(x => x.IAPKey).Distinct())
            builder.AddProduct(key, ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController storeController, IExtensionProvider extensions)
    {
        controller = storeController;
        Debug.Log("IAP initialized with " + controller.products.all.Length + " products");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("IAP initialization failed: " + error);
    }

    public bool BuyProductID(string productId)
    {
        // A null controller means initialization has not finished or has failed.
        Product product = controller != null ? controller.products.WithID(productId) : null;
        if (product == null || !product.availableToPurchase)
        {
            Debug.LogError("BuyProductID: product not found or not available: " + productId);
            return false;
        }
        StartPurchaseEffect();
        controller.InitiatePurchase(product);
        return true;
    }

    /// <summary>A purchase from the store: its contents are granted when its receipt validates, and it stays pending until a listener confirms it.</summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Product product = e.purchasedProduct;
        StopPurchaseEffect();
        string productId;
        // Goods are granted only when the receipt and transaction id validate, and only for the
        // first IAPItem with that key.
        if (OnPurchaseTest(product, true, "Purchased", out productId))
        {
            IAPItem item = IAPItems.FirstOrDefault(x => x.IAPKey == productId);
            if (item != null)
                GiveItem(item);
        }
        // Listeners are told with success true even when validation failed above and nothing was
        // granted.
        if (OnPurchase != null)
            OnPurchase(product, true, "Purchased");
        // Returning Pending makes the store keep the transaction open until ConfirmPendingPurchase
        // is called for this product.
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + (product != null ? product.definition.id : "unknown") + " " + reason);
        StopPurchaseEffect();
        if (OnPurchase != null)
            OnPurchase(product, false, reason.ToString());
    }

    /// <summary>True for a successful purchase whose receipt and transaction id the store issued.</summary>
    public static bool OnPurchaseTest(Product product, bool success, string info, out string productId)
    {
        // The out value is always assigned, even on failure, and is empty when there is no
        // product.
        productId = product != null ? product.definition.id : string.Empty;
        if (!success || product == null)
        {
            Debug.Log("Purchase not completed: " + info);
            return false;
        }
        return PurchaseValidator.IsValidReceipt(product.receipt) && PurchaseValidator.IsValidTransactionID(product.transactionID);
    }

    public void ConfirmPendingPurchase(Product product)
    {
        // Closes the transaction that ProcessPurchase left pending. It uses controller, which
        // exists only after initialization.
        controller.ConfirmPendingPurchase(product);
    }

    /// <summary>Grants an item without the store (promo codes).</summary>
    public void CallFakeOnPurchase(IAPItem item)
    {
        // No receipt check and no OnPurchase event here; only the goods and the package view.
        GiveItem(item);
        if (SpecialPackage.Instance != null)
            SpecialPackage.Instance.ForceOpen(item.IAPKey);
    }

    void GiveItem(IAPItem item)
    {
        var pack = item as PackIAPItem;
        if (pack != null)
        {
            foreach (var cost in pack.currencies)
                SingletonObject<CurrencyManager>.Instance.AddCurrency(cost);
            if (pack.premiumDayCount > 0)
                SingletonObject<CurrencyManager>.Instance.ActivatePremium(pack.premiumDayCount);
        }
        var inventoryItem = item as InventoryIAPItem;
        // An inventory item is added only when the player does not already own it, so buying it
        // again does not raise its count.
        if (inventoryItem != null && inventoryItem.item != null && !SingletonObject<InventoryManager>.Instance.HasItem(inventoryItem.item))
            SingletonObject<InventoryManager>.Instance.AddPlayerItem(inventoryItem.item);
        Debug.Log("IAP granted: " + item.IAPKey);
    }

    public string GetProductPrice(string productId)
    {
        Product product = controller != null ? controller.products.WithID(productId) : null;
        return product != null ? product.metadata.localizedPriceString : defaultPrice;
    }

    /// <summary>The store price raised by percent, in the store's own price format.</summary>
    public string GetProductPriceIncreasedBy(string productId, int percent)
    {
        Product product = controller != null ? controller.products.WithID(productId) : null;
        if (product == null)
            return defaultPrice;
        string price = product.metadata.localizedPriceString;
        Match number = Regex.Match(price, @"\d+([.,]\d+)?");
        // Worked example: a price of 4.99 raised by 20 percent gives 4.99 * 120 / 100 = 5.988,
        // which rounds to 5.99. The invariant culture always writes a dot.
        string raised = Math.Round(product.metadata.localizedPrice * (100 + percent) / 100m, 2).ToString("0.00", CultureInfo.InvariantCulture);
        // If the store's number used a comma, as in "4,99 €", the result takes a comma too, giving
        // "5,99 €".
        if (number.Value.Contains(","))
            raised = raised.Replace('.', ',');
        // Only the first number in the price text is replaced, so the currency symbol and spacing
        // stay in place.
        return price.Substring(0, number.Index) + raised + price.Substring(number.Index + number.Length);
    }

    public void StartPurchaseEffect()
    {
        if (purchaseEffect != null)
            purchaseEffect.SwitchActive(true);
    }

    void StopPurchaseEffect()
    {
        if (purchaseEffect != null)
            purchaseEffect.SwitchActive(false);
    }
}
