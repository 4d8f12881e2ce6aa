// Stand-in for Unity IAP's store (UnityEngine.Purchasing.UnityPurchasing): a plain stand-in, not the
// real SDK. Answers on a later frame; offers the added products at the host's price; nothing is paid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            readonly List<Product> offered;

            public Store(IStoreListener listener, List<Product> offered)
            {
                this.listener = listener;
                this.offered = offered;
                products = new ProductCollection(offered);
            }

            public ProductCollection products { get; private set; }

            public bool Offers(Product product) { return product != null && offered.Contains(product); }

            /// <summary>
            /// The purchase dialog sends the app to the background; the user does not pay here, so when
            /// the app is back the purchase fails.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                Initiated.Add(product == null ? null : product.definition.id);
                PurchaseFailureReason reason = Offers(product) ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.ProductUnavailable;
                Engine.InBackground(() => listener.OnPurchaseFailed(product, reason));
            }

            public void ConfirmPendingPurchase(Product product)
            {
                if (product != null) Pending.Remove(product.definition.id);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T extension ? extension : default(T);
            }

            /// <summary>Nothing was bought before, so nothing is restored: answers true on a later frame.</summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                Restores++;
                Engine.Later(() => callback(true));
            }

            public void Purchased(Product product)
            {
                string storeName = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer
                    ? AppleAppStore.Name : GooglePlay.Name;
                product.receipt = "{\"Store\":\"" + storeName + "\",\"TransactionID\":\"standin-" + (++transactions)
                    + "\",\"ProductId\":\"" + product.definition.id + "\",\"Payload\":\"\"}";
                if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                {
                    Pending.Add(product.definition.id);
                }
            }
        }

        static Store store;
        static int transactions;

        /// <summary>Host hook: the localized price string the store gives every product (read when Initialize answers).</summary>
        public static string Price = string.Empty;

        /// <summary>Read-out: the product ids of every purchase the game initiated, oldest first.</summary>
        public static readonly List<string> Initiated = new List<string>();

        /// <summary>Read-out: how many times the game asked the store to restore its purchases.</summary>
        public static int Restores;

        /// <summary>Read-out: the product ids whose purchase the game left pending (ProcessPurchase answered Pending).</summary>
        public static readonly List<string> Pending = new List<string>();

        /// <summary>Answers on a later frame: OnInitialized with the added products, or OnInitializeFailed when none were added.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<ProductDefinition> definitions = builder.products.ToList();
            Engine.Later(() =>
            {
                if (definitions.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                List<Product> offered = definitions.Select(d => new Product(d, new ProductMetadata(Price), true)).ToList();
                store = new Store(listener, offered);
                listener.OnInitialized(store, store);
            });
        }

        /// <summary>Test hook: the store reports a purchase of an offered product on a later frame (false: no such product offered).</summary>
        public static bool ReportPurchase(string productId)
        {
            if (store == null) return false;
            Store reporting = store;
            Product product = reporting.products.WithID(productId);
            if (product == null) return false;
            Engine.Later(() => reporting.Purchased(product));
            return true;
        }

        internal static void ResetStandIn()
        {
            store = null;
            transactions = 0;
            Price = string.Empty;
            Restores = 0;
            Initiated.Clear();
            Pending.Clear();
        }
    }
}
