// Stand-in for Unity IAP's (UnityEngine.Purchasing) store: a plain billing stand-in written from the game's calls; nothing is ever paid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!products.Exists(d => d.id == id)) products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static readonly HashSet<string> owned = new HashSet<string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var all = new Product[builder.products.Count];
            for (int i = 0; i < all.Length; i++)
            {
                string id = builder.products[i].id;
                all[i] = new Product(builder.products[i], new ProductMetadata(id, id, 0.99m, "$0.99"));
            }
            var store = new Store(listener, new ProductCollection(all));
            listener.OnInitialized(store, store);
        }

        public static void SetOwned(string productId) { owned.Add(productId); }

        public static void ClearOwned() { owned.Clear(); }

        internal static bool IsOwned(string productId) { return owned.Contains(productId); }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(string productId)
            {
                Product p = products.WithID(productId);
                if (p != null) listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>()
            {
                return this is T t ? t : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                if (callback != null) callback(true);
            }
        }
    }
}
