// Stand-in for Unity IAP (UnityEngine.Purchasing): a plain store stand-in, not the real service.
// It knows the products the game adds and answers every purchase unpaid: InitiatePurchase always
// ends in OnPurchaseFailed(PaymentDeclined). Only a test's own call may change that:
// UnityPurchasing.TestPay(id) marks a product paid and runs ProcessPurchase for it, and
// UnityPurchasing.TestGiveReceipt(id) gives a product a receipt (also before Initialize, as a
// purchase the store remembers). UnityPurchasing.Reset() clears the listener, products and receipts.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
            this.type = type;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public bool availableToPurchase { get; } = true;
        public bool hasReceipt { get; internal set; }

        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        /// <summary>The product with that id, or null.</summary>
        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        private static Store store;
        private static readonly HashSet<string> receipts = new HashSet<string>();

        /// <summary>Builds the builder's products and calls listener.OnInitialized at once.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            store = new Store(listener);
            foreach (ProductDefinition definition in builder.products)
                store.products.all.Add(new Product(definition) { hasReceipt = receipts.Contains(definition.id) });
            listener.OnInitialized(store, store);
        }

        /// <summary>Test hook: marks the product paid (gives it a receipt) and runs ProcessPurchase.</summary>
        public static PurchaseProcessingResult TestPay(string id)
        {
            Product product = store?.products.WithID(id);
            if (product == null)
                throw new InvalidOperationException("Store stand-in: no initialized product '" + id + "'");
            product.hasReceipt = true;
            return store.listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        /// <summary>Test hook: gives the product a receipt, now and on every later Initialize.</summary>
        public static void TestGiveReceipt(string id)
        {
            receipts.Add(id);
            Product product = store?.products.WithID(id);
            if (product != null)
                product.hasReceipt = true;
        }

        /// <summary>Forgets the listener, the products and the receipts.</summary>
        public static void Reset()
        {
            store = null;
            receipts.Clear();
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public readonly IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();

            public Store(IStoreListener listener) { this.listener = listener; }

            public void InitiatePurchase(Product product)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

            /// <summary>Nothing to restore: answers false.</summary>
            public void RestoreTransactions(Action<bool> callback) { callback(false); }
        }
    }
}
