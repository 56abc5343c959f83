/*
 * Registers the game's six in-app products with Unity IAP and serves as the store's listener.
 * Construction starts initialization, and the outcome arrives later through the listener
 * callbacks. When the store is ready, the controller and extensions are kept in public fields, and
 * the main menu, if it is loaded, is asked once to browse products. Each delivered purchase is
 * recorded through the main menu and saved through TheGame. It is acknowledged only when TheGame
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class MyIAPManager : IStoreListener
{
    /// <summary>
    /// Stays null until OnInitialized assigns it, so it also stays null for good if initialization
    /// fails.
    /// </summary>
    public IStoreController controller;
    public IExtensionProvider extensions;

    public MyIAPManager()
    {
        Debug.Log("MyIAPManager Constructor");

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Every product is declared NonConsumable, so the store treats each one as a one-time
        // purchase that stays owned.
        builder.AddProduct("zaptiye_iap_full", ProductType.NonConsumable);
        builder.AddProduct("zaptiye_iap_autoaim", ProductType.NonConsumable);
        builder.AddProduct("zaptiye_iap_exper1", ProductType.NonConsumable);
        builder.AddProduct("zaptiye_iap_exper2", ProductType.NonConsumable);
        builder.AddProduct("zaptiye_iap_akce1", ProductType.NonConsumable);
        builder.AddProduct("zaptiye_iap_akce2", ProductType.NonConsumable);

        // Initialization is asynchronous: the result comes back later through OnInitialized or
        // OnInitializeFailed on this same object.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("MyIAPManager OnInitialized");
        this.controller = controller;
        this.extensions = extensions;

        if(MainMenuController.instance)
        {
            // The flag limits product browsing to once. If the menu is not loaded yet, nothing
            // here retries the call.
            if(!MainMenuController.instance.isBrowsedProductsOnce)
            {
                Debug.Log("IAPManager calling MainMenu BrowseProducts");
                MainMenuController.instance.BrowseProducts();
            }
            else
            {
                Debug.Log("IAPManager NOT calling MainMenu BrowseProducts (already browsed)");
            }
        }
        else
        {
            Debug.Log("MainMenuController instance not availabile yet...");
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("MyIAPManager OnInitializeFailed error: " + error.ToString());
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("MyIAPManager PurchaseProcessingResult - prod: " + e.purchasedProduct.metadata.localizedTitle);

        if (TheGame.instance != null)
        {
            if (MainMenuController.instance)
            {
                // The menu is told the product id, not the localized title, so purchases are
                // matched by id.
                MainMenuController.instance.ProductHasReceipt(e.purchasedProduct.definition.id);
                if (MainMenuController.instance.productDescText && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
                {
                    MainMenuController.instance.productDescText.text = "\n" + LocalizationManager.instance.GetLocalizedValue("purchased") + "\n";
                }
            }
            else
            {
                Debug.Log("ProcessPurchase MISSING MainMenuController instance");
            }

            // The game is saved before the purchase is acknowledged with Complete.
            TheGame.instance.SaveTheGame(true);

            if (MainMenuController.instance)
            {
                MainMenuController.instance.UpdateAkceText();
                // if any experience credit bought
                MainMenuController.instance.UpdateExperText();
            }

            return PurchaseProcessingResult.Complete;
        }
        else
        {
            Debug.Log("ProcessPurchase MISSING TheGame instance");
            // Pending leaves the transaction unfinished, so the store delivers it again later
            // instead of dropping it. This happens when TheGame does not exist yet.
            return PurchaseProcessingResult.Pending;
        }
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log("MyIAPManager OnPurchaseFailed. prod. def:" + i.definition +". reas:" + p.ToString());
    }
}
