/*
 * Connects the game to Unity Purchasing and turns its store events into plain callbacks. Product
 * ids come from the serialized lists or from SetPurchaseIds, and InitializePurchasing registers
 * them as consumable or non-consumable before starting initialization. Initialization runs
 * asynchronously and finishes in OnInitialized, which stores the store controller and extension
 * provider in static fields that BuyProductID, RestorePurchases and GetMetaById rely on. Purchase
 * results come back through ProcessPurchase and OnPurchaseFailed, which forward them to
 * successPurchaseCallback or failedPurchaseCallback with a readable message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

// Deriving from IStoreListener enables this class to receive messages from Unity Purchasing.
public class IAPManager : MonoBehaviour, IStoreListener
{
    [SerializeField] List<string> consumerProductIds = new List<string>();
    [SerializeField] List<string> nonConsumerProductIds = new List<string>();

    /// <summary>
    /// Static, so an initialized store stays shared by every IAPManager instance.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Receives the product id of each completed purchase.
    /// </summary>
    public System.Action<string> successPurchaseCallback;
    public System.Action<PurchaseFailureReason, string> failedPurchaseCallback;
    public System.Action<bool> restorePurchaseCallback;
    /// <summary>
    /// Invoked from OnInitialized once the store is ready.
    /// </summary>
    public System.Action intializedCompleteCallback;

    static readonly object lockObject = new object();
    static IAPManager instance;

    /// <summary>
    /// Creates a hidden, scene-persistent object on first use. Unlike GachaManager, it does not
    /// initialize the store here; that happens in Start.
    /// </summary>
    public static IAPManager Instance
    {
        get
        {
            lock (lockObject)
            {
                if (instance == null)
                {
                    instance = new GameObject("IAPManager").AddComponent<IAPManager>();
                    instance.name = "IAPManager"; // just for consistent with other classes
                    DontDestroyOnLoad(instance);
                    instance.hideFlags = HideFlags.HideAndDontSave;
                }
            }

            return instance;
        }
    }

    void Start() {
        DontDestroyOnLoad(gameObject);

        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

	/// <summary>
	/// Replaces both id lists and asks for initialization. Once the store is already initialized,
	/// InitializePurchasing returns early, so the new ids take effect only through a call with
	/// isRetry set.
	/// </summary>
	public void SetPurchaseIds(List<string> _nonConsumerProductIds, List<string> _consumerProductIds) {
        this.consumerProductIds = _consumerProductIds;
        this.nonConsumerProductIds = _nonConsumerProductIds;
		InitializePurchasing();
	}

    /// <summary>
    /// isRetry forces a fresh initialization even when the store is already set up.
    /// </summary>
    public void InitializePurchasing(bool isRetry = false)
    {
        if (IsInitialized() && ! isRetry)
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Starts from an empty product set so only the ids in the current lists are registered.
        builder.products.Clear();
        if (consumerProductIds != null)
        {
            foreach (var id in consumerProductIds)
            {
                builder.AddProduct(id, ProductType.Consumable);
            }
        }

        if (nonConsumerProductIds != null)
        {
            foreach (var id in nonConsumerProductIds)
            {
                builder.AddProduct(id, ProductType.NonConsumable);
            }
        }

        // Asynchronous: the result arrives later through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Use only after OnInitialized has run; before that m_StoreController is null.
    /// </summary>
    public Product GetMetaById(string productId)
    {
        return m_StoreController.products.WithID(productId);
    }

    /// <summary>
    /// Both halves are set together in OnInitialized, so either one being null means the store is
    /// not ready.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// An unknown or unpurchasable id reports PurchasingUnavailable to failedPurchaseCallback. An
    /// uninitialized store only logs, and no callback fires.
    /// </summary>
    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");

                SendFailedPurchasingCallback(PurchaseFailureReason.PurchasingUnavailable);
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Restoring is attempted only on iPhone and macOS players through the Apple extension. Other
    /// platforms report false to restorePurchaseCallback at once, while an uninitialized store only
    /// logs.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // result comes from the Apple restore call and is passed to the callback unchanged.
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

                if (restorePurchaseCallback != null)
                {
                    restorePurchaseCallback(result);
                }
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            if (restorePurchaseCallback != null)
            {
                restorePurchaseCallback(false);
            }
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        if (intializedCompleteCallback != null)
        {
            intializedCompleteCallback();
        }
    }

    /// <summary>
    /// Only logs. No callback is raised, so callers waiting on intializedCompleteCallback are not
    /// told about the failure.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Returning Complete tells Unity Purchasing the transaction is finished once the success
    /// callback has run.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (successPurchaseCallback != null)
        {
            successPurchaseCallback(args.purchasedProduct.definition.id);
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        SendFailedPurchasingCallback(failureReason);
    }

    /// <summary>
    /// Maps three failure reasons to specific texts; every other reason gets the generic retry
    /// message.
    /// </summary>
    void SendFailedPurchasingCallback(PurchaseFailureReason failureReason)
    {
        var message = "Transaction is error. Please try again.";
        if (failureReason == PurchaseFailureReason.ProductUnavailable)
        {
            message = "Product is unavailable.";
        }
        else if (failureReason == PurchaseFailureReason.PurchasingUnavailable)
        {
            message = "Purchasing is unavailable.";
        }
        else if (failureReason == PurchaseFailureReason.SignatureInvalid)
        {
            message = "Signature is Invalid.";
        }

        if (failedPurchaseCallback != null)
        {
            failedPurchaseCallback(failureReason, message);
        }
    }
}
