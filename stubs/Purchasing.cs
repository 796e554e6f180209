// Stands in for Unity IAP (UnityEngine.Purchasing): store set-up, products, purchases and restores.
// A plain stand-in written for the game's scripts; not Unity's code. There is no store here: every purchase
// ends unpaid (user cancelled) and a restore restores nothing, unless a test's own call put the product id
// in StandardPurchasingModule.testPaidProducts.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { UserCancelled }

    public enum InitializationFailureReason { NoProductsAvailable }

    public class StandardPurchasingModule
    {
        /// Product ids a test marks as paid; empty by default. Nothing else makes a purchase pass.
        public static HashSet<string> testPaidProducts = new HashSet<string>();

        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => instance;

        internal static bool IsPaid(string id) => testPaidProducts.Contains(id);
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

    public class Product
    {
        public ProductDefinition definition { get; private set; }

        /// Owned: a paid non-consumable.
        public bool hasReceipt => definition.type != ProductType.Consumable && StandardPurchasingModule.IsPaid(definition.id);

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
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
            var store = new Store(listener, builder.definitions);
            listener.OnInitialized(store, store);
        }
    }

    /// The store: controller and the restore extension.
    sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        readonly List<Product> products = new List<Product>();

        internal Store(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            foreach (ProductDefinition d in definitions) products.Add(new Product(d));
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.Find(p => p.definition.id == productId);
            if (StandardPurchasingModule.IsPaid(productId))
            {
                listener.ProcessPurchase(new PurchaseEventArgs(product));
                return;
            }
            listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default(T);

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (Product p in products)
            {
                if (p.hasReceipt) listener.ProcessPurchase(new PurchaseEventArgs(p));
            }
            callback?.Invoke(true);
        }
    }
}
