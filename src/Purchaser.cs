using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP listener with one non-consumable remove-ads product and three consumable diamond
/// packs; all rewards are granted in ProcessPurchase.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static so the store connection outlives this object; a later Purchaser skips initialization
    /// once the controller is set.
    /// </summary>
    private static IStoreController m_StoreController;          
    private static IExtensionProvider m_StoreExtensionProvider;

    public static string PRODUCT_REMOVE_ADS = "amazingdots.removeads";
    public static string PRODUCT_DIAMOND_1= "amazingdots1";
    public static string PRODUCT_DIAMOND_2 = "amazingdots2";
    public static string PRODUCT_DIAMOND_3 = "amazingdots3";

    public Ads ads;


    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
        // CheckProduct runs on every Start, even when the store was already initialized earlier.
        StartCoroutine(CheckProduct());
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        // These IDs must match the products set up in each store; existing receipts are tied to
        // them.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(PRODUCT_REMOVE_ADS, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_DIAMOND_1, ProductType.Consumable);
        builder.AddProduct(PRODUCT_DIAMOND_2, ProductType.Consumable);
        builder.AddProduct(PRODUCT_DIAMOND_3, ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // OnInitialized sets both together, so either being null means setup has not succeeded
        // yet.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyRemoveAds()
    {
        BuyProductID(PRODUCT_REMOVE_ADS);
    }

    public void BuyDiamond1()
    {
        BuyProductID(PRODUCT_DIAMOND_1);
    }

    public void BuyDiamond2()
    {
        BuyProductID(PRODUCT_DIAMOND_2);
    }

    public void BuyDiamond3()
    {
        BuyProductID(PRODUCT_DIAMOND_3);
    }

    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            else // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
        }
        else
            //... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization. 
            Debug.Log("BuyProductID FAIL. Not initialized.");
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // --- IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Only logged; a later Start calls InitializePurchasing again while the controller is still
    /// null.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Always returns Complete, so the store treats every purchase, unrecognized IDs included, as
    /// finished and does not deliver it again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A non-consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_REMOVE_ADS, StringComparison.Ordinal))
        {
            // Ads removal is stored as the presence of the "RemoveAds" key; its value is never
            // read. Running this again on startup ends in the same state.
            ads.DisableAds();
            PlayerPrefs.SetString("RemoveAds", string.Empty);
            Controller.main.SoundPrizeReceive();
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        // Or ... a consumable product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_DIAMOND_1,StringComparison.Ordinal))
        {
            // Pack sizes: DIAMOND_1 gives 10, DIAMOND_2 gives 50, DIAMOND_3 gives 100 diamonds.
            DataController.main.UpdateDiamond(10);
            Analitics.SendEvent("Buy_x10_gems");
            Controller.main.SoundPrizeReceive();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_DIAMOND_2, StringComparison.Ordinal))
        {
            DataController.main.UpdateDiamond(50);
            Analitics.SendEvent("Buy_x50_gems");
            Controller.main.SoundPrizeReceive();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_DIAMOND_3, StringComparison.Ordinal))
        {
            DataController.main.UpdateDiamond(100);
            Analitics.SendEvent("Buy_x100_gems");
            Controller.main.SoundPrizeReceive();
        }
        // Otherwise ...
        else
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
        // and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    // Note that if the user had purchased a non-consumable product, 
    // Unity IAP will automatically check and call ProcessPurchase for 
    // non-consumable products during every app startup. As a result, 
    // you should ensure that the code in ProcessPurchase checks whether 
    // the purchase was already completed and handles it accordingly. 

    // --- IStoreListener

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    IEnumerator CheckProduct()
    {
        // The saved flag is checked first, so a past purchase suppresses ads without waiting for
        // the store.
        if (!PlayerPrefs.HasKey("RemoveAds"))
            ads.EnableAds();
        // Polls once a second until OnInitialized sets the controller; if setup never succeeds
        // this loop runs as long as the object lives.
        while (m_StoreController == null)
        {
            yield return new WaitForSeconds(1.0f);
        }
        Product removeAds = m_StoreController.products.WithID(PRODUCT_REMOVE_ADS);
        // A store receipt recreates the flag even when PlayerPrefs lacks it.
        if(removeAds.hasReceipt)
        {
            PlayerPrefs.SetString("RemoveAds", string.Empty);
            ads.DisableAds();
        }
    }
}
