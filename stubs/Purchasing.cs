// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers every purchase unpaid; only a test's own StandInStore.CompletePurchase marks one paid.
// Its receipt validation (UnityEngine.Purchasing.Security) accepts only the receipts and transaction ids the store issued for a paid purchase.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public enum InitializationFailureReason { }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public decimal localizedPrice { get; private set; }

        public ProductMetadata(string priceString, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            this.localizedPrice = localizedPrice;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> products;

        internal ProductCollection(List<Product> products) { this.products = products; }

        public Product[] all { get { return products.ToArray(); } }

        public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreExtension { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance()
        {
            return instance ?? (instance = new StandardPurchasingModule());
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        private ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Prices every product at once and reports OnInitialized.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore.Initialize(listener, builder.definitions);
        }
    }

    /// <summary>The stand-in store; its records are for tests.</summary>
    public class StandInStore : IStoreController, IExtensionProvider
    {
        /// <summary>The price each product gets: a plain "0.99 USD" style string.</summary>
        public const decimal DefaultPrice = 0.99m;
        public const string CurrencyCode = "USD";

        public static StandInStore Current { get; private set; }
        /// <summary>Stand-in record: product ids asked to purchase, in order.</summary>
        public static readonly List<string> RequestedPurchases = new List<string>();
        /// <summary>Stand-in record: product ids confirmed, in order.</summary>
        public static readonly List<string> ConfirmedPurchases = new List<string>();

        private readonly IStoreListener listener;
        private readonly List<Product> productList = new List<Product>();

        static StandInStore()
        {
            Engine.Resetting += () => { Current = null; RequestedPurchases.Clear(); ConfirmedPurchases.Clear(); };
        }

        private StandInStore(IStoreListener listener) { this.listener = listener; }

        internal static void Initialize(IStoreListener listener, List<ProductDefinition> definitions)
        {
            var store = new StandInStore(listener);
            foreach (ProductDefinition d in definitions)
                store.productList.Add(new Product(d, PriceFor(d)));
            Current = store;
            listener.OnInitialized(store, store);
        }

        private static ProductMetadata PriceFor(ProductDefinition d)
        {
            string price = DefaultPrice.ToString(CultureInfo.InvariantCulture) + " " + CurrencyCode;
            return new ProductMetadata(price, DefaultPrice);
        }

        public ProductCollection products { get { return new ProductCollection(productList); } }

        public T GetExtension<T>() where T : IStoreExtension { return default(T); }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                Debug.LogWarning("Unable to purchase unknown product with id: " + productId);
                RequestedPurchases.Add(productId);
                listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            InitiatePurchase(product);
        }

        /// <summary>Every purchase is declined: the stand-in store takes no payment.</summary>
        public void InitiatePurchase(Product product)
        {
            RequestedPurchases.Add(product.definition.id);
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            ConfirmedPurchases.Add(product.definition.id);
        }

        /// <summary>The store's record of the receipts and transaction ids it issued; kept across restarts of the game.</summary>
        internal static readonly HashSet<string> IssuedReceipts = new HashSet<string>(), IssuedTransactions = new HashSet<string>();

        /// <summary>Test-only: marks a purchase of productId paid; the store issues its receipt and transaction id and hands it to the listener.</summary>
        public static PurchaseProcessingResult CompletePurchase(string productId)
        {
            string transactionId = Guid.NewGuid().ToString("N");
            IssuedTransactions.Add(transactionId);
            IssuedReceipts.Add("receipt-" + transactionId);
            return DeliverUnissuedPurchase(productId, "receipt-" + transactionId, transactionId);
        }

        /// <summary>Test-only: hands the listener a purchase of productId with this receipt and transaction id, which the store did not issue unless CompletePurchase did.</summary>
        public static PurchaseProcessingResult DeliverUnissuedPurchase(string productId, string receipt, string transactionId)
        {
            Product product = Current.products.WithID(productId);
            product.receipt = receipt;
            product.transactionID = transactionId;
            return Current.listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    /// <summary>Receipt validation against the stand-in store: valid are only the receipts and transaction ids it issued for a paid purchase.</summary>
    public static class ReceiptValidator
    {
        public static bool IsIssuedReceipt(string receipt) { return StandInStore.IssuedReceipts.Contains(receipt); }

        public static bool IsIssuedTransaction(string transactionId) { return StandInStore.IssuedTransactions.Contains(transactionId); }
    }
}
