using System;
using UnityEngine;
using UnityEngine.Purchasing; // Required for In-App Purchasing
using UnityEngine.Purchasing.Extension;
using UnityEngine.SceneManagement;

public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager instance = null;

    // PRODUCT ID'S
    public string coins_1000 = "coins_1000";
    public string coins_3000 = "coins_3000";
    public string coins_10000 = "coins_10000";
    public string coins_100000 = "coins_100000";
    public string no_ads = "no_ads";

    // Unity IAP
    private static IStoreController m_StoreController;        // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    // Platform specific things
    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            return; //Exit the Awake function
        }

        if (instance != this)//If it gets here it means an instance already exists, so destroy this one
        {
            Destroy(gameObject);
            return; //Exit the Awake function
        }
    }

    public object ScoreManager { get; private set; }

    void Start()
    {
        // If we haven't set up the Unity Purchasing reference.
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing.
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            return; // ... we are done here.
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add each product, we need to match the correct product type.
        builder.AddProduct(coins_1000, ProductType.Consumable);
        builder.AddProduct(coins_3000, ProductType.Consumable);
        builder.AddProduct(coins_10000, ProductType.Consumable);
        builder.AddProduct(coins_100000, ProductType.Consumable);
        builder.AddProduct(no_ads, ProductType.NonConsumable);

        UnityPurchasing.Initialize(this, builder);
    }

    // Check IAP status
    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    // Methods for making the actual purchases
    public void Buy1000Coins()
    {
        BuyProductID(coins_1000);
    }

    public void Buy3000Coins()
    {
        BuyProductID(coins_3000);
    }

    public void Buy10000Coins()
    {
        BuyProductID(coins_10000);
    }

    public void Buy100000Coins()
    {
        BuyProductID(coins_100000);
    }

    public void BuyNoAds()
    {
        BuyProductID(no_ads);
    }

    void BuyProductID(string productId)
    {
        // If IAP is ready
        if (IsInitialized())
        {
            // Pass in the product we want to buy
            // Grab it from the store controller
            Product product = m_StoreController.products.WithID(productId);

            // If the product is not null, and is availibe to purchase
            if (product != null && product.availableToPurchase)
            {
                // Tell the debugger we are buying this product
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                // We can now ask the store controller to initiate a purchase
                // If there's an issue, the OnPurchaseFailed function will detect it.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                // Otherwise, the product is either not availble, or isn't availiable to purchase
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            // Output that this method failed, and why
            // It failed because it has not been initialized
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore IAP
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // For iOS
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Tell our helper to tap into the iOS API to restore IAPs
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        // Otherwise
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // Initialization confirmed.
    // Purchases confirmation
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Say we are done with this method
        Debug.Log("OnInitialized: PASS");

        // Set up our own controller and extension providers
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Here is where we would use the receipt and check its validity with
        // a secure service on our end, before allowing it access to the items
        // we are selling.
        // We do not want the receipt validation to be done on the device. There is no security with it.
        // It will be hacked!

        // Test what product we bought when receipt is detected
        if (String.Equals(args.purchasedProduct.definition.id, coins_1000, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SaveData.data.SetCoins(SaveData.data.GetCoins() + 1000);
            SaveData.data.SetAdsFree(true);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins_3000, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SaveData.data.SetCoins(SaveData.data.GetCoins() + 3000);
            SaveData.data.SetAdsFree(true);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins_10000, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SaveData.data.SetCoins(SaveData.data.GetCoins() + 10000);
            SaveData.data.SetAdsFree(true);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins_100000, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SaveData.data.SetCoins(SaveData.data.GetCoins() + 100000);
            SaveData.data.SetAdsFree(true);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, no_ads, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SaveData.data.SetAdsFree(true);
        }

        // Unrecognized product
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating wither or not processing was successful.
        // Receipt validation should happen on server for increased security.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Fail case
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public string GetPriceFromStore(string id)
    {
        if (m_StoreController != null && m_StoreController.products != null)
        {
            return m_StoreController.products.WithID(id).metadata.localizedPriceString;
        }
        else
        {
            return "";
        }
    }
}
