// Stand-in for Unity IAP's (UnityEngine.Purchasing) enums and interfaces: a plain stand-in written from the game's calls.
using System;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason { NoProductsAvailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule
    {
    }
}
