// Stands in for Unity IAP (UnityEngine.Purchasing): store set-up, products, purchases and restores.
// A plain stand-in written for the game's scripts; not Unity's code. There is no store here: every purchase
// ends unpaid (user cancelled) and a restore restores nothing, unless a test's own call put the product id
// in StandardPurchasingModule.testPaidProducts.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        /// Product ids a test marks as paid; empty by default. Nothing else makes a purchase pass.
        public static HashSet<string> testPaidProducts = new HashSet<string>();

        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => instance;

        internal static bool IsPaid(string id) => id != null && testPaidProducts.Contains(id);
    }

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
        /// The store's price text; there is no store here, so it is empty.
        public string localizedPriceString { get; private set; } = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; } = new ProductMetadata();
        public bool availableToPurchase { get; private set; }

        /// Owned: a paid non-consumable.
        public bool hasReceipt => definition.type != ProductType.Consumable && StandardPurchasingModule.IsPaid(definition.id);

        internal Product(ProductDefinition definition, bool availableToPurchase)
        {
            this.definition = definition;
            this.availableToPurchase = availableToPurchase;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> list = new List<Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition d in definitions) list.Add(new Product(d, true));
        }

        public Product[] all => list.ToArray();

        /// The product of that id, or null.
        public Product WithID(string id) => list.Find(p => p.definition.id == id);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.RemoveAll(d => d.id == id);
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    /// Restores the paid non-consumables (ProcessPurchase for each), then calls back true.
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    /// Restores the paid non-consumables (ProcessPurchase for each), then calls back true.
    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        /// Sets up the store at once: OnInitialized, or OnInitializeFailed when no product was added.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.definitions.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new Store(listener, new ProductCollection(builder.definitions));
            listener.OnInitialized(store, store);
        }
    }

    /// The store: controller and both restore extensions.
    sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
    {
        readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal Store(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !product.availableToPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (StandardPurchasingModule.IsPaid(product.definition.id))
            {
                listener.ProcessPurchase(new PurchaseEventArgs(product));
                return;
            }
            listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId) ?? new Product(new ProductDefinition(productId, ProductType.Consumable), false);
            InitiatePurchase(product);
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default(T);

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (Product p in products.all)
            {
                if (p.hasReceipt) listener.ProcessPurchase(new PurchaseEventArgs(p));
            }
            callback?.Invoke(true);
        }
    }
}
