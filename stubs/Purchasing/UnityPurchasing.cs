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

            public Store(IStoreListener listener, List<Product> offered)
            {
                this.listener = listener;
                products = new ProductCollection(offered);
            }

            public ProductCollection products { get; private set; }

            /// <summary>
            /// The purchase dialog sends the app to the background; the user does not pay here, so when
            /// the app is back the purchase fails.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                Initiated.Add(product.definition.id);
                Engine.InBackground(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }

            /// <summary>Nothing is left pending here: no purchase is ever paid.</summary>
            public void ConfirmPendingPurchase(Product product)
            {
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

            /// <summary>Hands the game a purchase with a placeholder receipt, which no validator accepts.</summary>
            public void Purchased(Product product)
            {
                product.receipt = "standin-receipt";
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }

        static Store store;

        /// <summary>Host hook: the localized price string the store gives every product (read when Initialize answers).</summary>
        public static string Price = string.Empty;

        /// <summary>Read-out: the product ids of every purchase the game initiated, oldest first.</summary>
        public static readonly List<string> Initiated = new List<string>();

        /// <summary>Read-out: how many times the game asked the store to restore its purchases.</summary>
        public static int Restores;

        /// <summary>Answers OnInitialized with the added products on a later frame.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<ProductDefinition> definitions = builder.products.ToList();
            Engine.Later(() =>
            {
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
            Price = string.Empty;
            Restores = 0;
            Initiated.Clear();
        }
    }
}
