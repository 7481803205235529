/*
 * Sets up Unity Purchasing once and exposes the store through static members. Awake keeps this
 * object across scene loads, registers one product for each ShopItem asset under Resources "IAP",
 * and starts initialization with this object as the listener. OnInitialized stores the controller
 * and Apple extensions in static fields; the static lookup methods return null until then.
 * BuyProduct and RestoreTransactions need that initialization first, or they throw on a null
 * field. Each purchase sets m_PurchaseInProgress, and either ProcessPurchase or OnPurchaseFailed
 * clears it and raises onPurchaseEnd.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;

// Implementing IStoreListener enables this class to receive messages from Unity Purchasing.
public class UnityIAP : MonoBehaviour, IStoreListener
{
    public string googlePlayKey;
    public string googlePlayKeyAsia;
    public string googlePlayKeyWorld;
    public string googlePlayKeyAmerica;

    [HideInInspector] public static bool m_PurchaseInProgress;                          // If this is true, a purchase is already in progress.
    private static IStoreController m_Controller;                          // The Unity Purchasing system.
    private static IAppleExtensions m_AppleExtensions;                     // The Apple-specific extension to Unity Purchasing's low-level store API.

    /// <summary>
    /// Raised after both success and failure, without saying which, so listeners must check product
    /// state themselves.
    /// </summary>
    public static UnityEvent onPurchaseEnd = new UnityEvent();


    // Unity Purchasing callback that is called when initialization has succeeded.
    public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
    {
        // Later static calls depend on these fields, which stay null if initialization fails.
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

        // Output available products for debugging
        Debug.Log("Available items:");
        // Only products currently available to purchase are logged.
        foreach (Product product in controller.products.all)
        {
            if (product.availableToPurchase)
            {
                Debug.Log(string.Join(" - ",
                    new [] {
                        product.metadata.localizedTitle,
                        product.metadata.localizedDescription,
                        product.metadata.isoCurrencyCode,
                        product.metadata.localizedPriceString,
                        product.definition.type.ToString(),
                        product.hasReceipt.ToString()
                    }));
            }
        }
    }

    // Unity Purchasing callback when a purchase completes
    public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);
        
        // Finds the purchased product's position in products.all, the same index that
        // BuyProduct(int) takes.
        for (int k = 0; k < m_Controller.products.all.Length; k++)
        {
            if (m_Controller.products.all[k] == e.purchasedProduct)
            {
                Debug.LogWarning("Product " + k + "purchased");
            }
        }
        
        m_PurchaseInProgress = false;
        onPurchaseEnd.Invoke();
        // Complete tells Unity Purchasing the purchase is finished, so it is not delivered to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    // Unity Purchasing callback when product purchase fails
    public void OnPurchaseFailed (Product item, PurchaseFailureReason r)
    {
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);
        m_PurchaseInProgress = false;
        onPurchaseEnd.Invoke();
    }

    // Unity Purchasing callback when initialization operation failed
    public void OnInitializeFailed (InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        // Any other reason gets only the general message above.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    // Return list of products, since the Unity Purchasing system has no method to do this directly.
    public static Product[] GetProducts()
    {
        if(m_Controller != null)
        {
            return m_Controller.products.all;
        }
        else
        {
            return null;
        }
    }

    public static Product GetProductWithId(string id)
    {
        if(m_Controller != null)
        {
            return m_Controller.products.WithID(id);
        }
        else
        {
            return null;
        }
    }

    public static void BuyProduct(int index)
    {
        // The flag is set before the purchase starts; an index outside products.all throws and
        // leaves the flag true.
        m_PurchaseInProgress = true;
        m_Controller.InitiatePurchase(m_Controller.products.all[index]);
    }

    public static void BuyProduct(string id)
    {
        m_PurchaseInProgress = true;
        m_Controller.InitiatePurchase(m_Controller.products.WithID(id));
    }

    public void Awake ()
    {
        // Keeps the listener and its static state alive when scenes change.
        DontDestroyOnLoad(gameObject);

        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        // Only googlePlayKeyAsia is passed here as the Google Play public key.
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(googlePlayKeyAsia);

        var purchases = Resources.LoadAll<ShopItem>("IAP");
        foreach (ShopItem item in purchases)
        {
            // Each ShopItem's id and type become a product definition; the store offers no
            // products that are not registered here.
            builder.AddProduct(item.id, item.type);
            Debug.Log(item.id + " " + item.type);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    void OnTransactionsRestored (bool success)
    {
        Debug.Log("Transactions restored.");
    }

    void OnDeferred (Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

    public static void RestoreTransactions (System.Action<bool> callback)
    {
        // m_AppleExtensions is set only in OnInitialized; the callback receives the restore
        // result.
        m_AppleExtensions.RestoreTransactions(callback);
    }
}
