// Stand-in for Unity IAP (UnityEngine.Purchasing): a plain stand-in, not the real SDK. The types the
// game's store code names: listener, controller, extensions, module, builder, store ids, products, enums.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public enum FakeStoreUIMode
    {
        StandardUser,
    }

    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode;

        StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    /// <summary>A product's id in each store, as (store name, id).</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, string store) { ids[store] = id; }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public enum ProductType
    {
        /// <summary>
        /// Only NonConsumable here; Unity IAP also has Consumable and Subscription.
        /// </summary>
        NonConsumable,
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        internal ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The type and the store ids are dropped and only the id is kept, unlike Unity IAP,
            // whose definition also carries the product type and each store's own id.
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }

        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(List<Product> all) { this.all = all; }

        /// <summary>The product with the id, or null when the store offers none.</summary>
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public enum PurchaseProcessingResult
    {
        /// <summary>
        /// Only Complete here; Unity IAP also has Pending, which leaves the purchase open until
        /// ConfirmPendingPurchase.
        /// </summary>
        Complete,
    }

    public enum PurchaseFailureReason
    {
        /// <summary>
        /// Only PaymentDeclined here; Unity IAP has more reasons, such as UserCancelled and
        /// ProductUnavailable.
        /// </summary>
        PaymentDeclined,
    }

    /// <summary>Only declared: the store here never fails to initialise.</summary>
    public enum InitializationFailureReason
    {
    }
}
