// Stand-in for the Unity IAP store (UnityEngine.Purchasing). The store initialises with the products
// it is given and gives each the price string the host set for it. There is no billing here: every
// purchase fails as declined and every restore reports false, unless a test's own call to
// UnityPurchasing.ApproveNextForTest() lets the next one through.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product item, PurchaseFailureReason r);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IStoreConfiguration { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedTitle, localizedDescription, isoCurrencyCode, localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
        public bool hasReceipt;
        public string receipt;
    }

    public class ProductCollection
    {
        public Product[] all;
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)this; }
        public void SetPublicKey(string key) { }
        public void AddProduct(string id, ProductType type) { products.Add(new ProductDefinition { id = id, type = type }); }
    }

    public static class UnityPurchasing
    {
        /// <summary>Host: the price string the store shows for each product id.</summary>
        public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        private static bool approveNext;

        /// <summary>Tests only: the next purchase or restore succeeds.</summary>
        public static void ApproveNextForTest() { approveNext = true; }

        internal static bool TakeApproval()
        {
            var approved = approveNext;
            approveNext = false;
            return approved;
        }

        /// <summary>
        /// Unlike Unity, which reports to the listener later, this calls OnInitialized or
        /// OnInitializeFailed before Initialize returns. Each product's title and description are
        /// its id and its currency is always USD, where Unity gives the store's own metadata.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            store.products = new ProductCollection
            {
                all = builder.products.Select(d => new Product
                {
                    definition = d,
                    metadata = new ProductMetadata
                    {
                        localizedTitle = d.id, localizedDescription = d.id, isoCurrencyCode = "USD",
                        localizedPriceString = prices.ContainsKey(d.id) ? prices[d.id] : string.Empty
                    }
                }).ToArray()
            };
            if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;
            public ProductCollection products { get; set; }
            public Store(IStoreListener listener) { this.listener = listener; }
            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

            public void InitiatePurchase(Product product)
            {
                if (!TakeApproval())
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                // The receipt is a fixed test JSON naming the product id, not a store-issued one
                // as in Unity, and ProcessPurchase runs before InitiatePurchase returns rather
                // than later.
                product.hasReceipt = true;
                product.receipt = "{\"Store\":\"test\",\"Payload\":\"" + product.definition.id + "\"}";
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }

            public void RestoreTransactions(Action<bool> callback) { callback(TakeApproval()); }
        }
    }
}
