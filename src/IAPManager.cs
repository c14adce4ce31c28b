/*
 * Wraps Unity IAP for the game's consumable products. Start registers the product ids and begins
 * store initialization. The store answers through the IStoreListener callbacks, which either keep
 * the controller and extensions or retry Start after five seconds. Callers list or look up
 * purchasable products, then BuyProduct keeps one result handler, which ProcessPurchase or
 * OnPurchaseFailed invokes and clears. A second BuyProduct made before a result arrives replaces
 * the first handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using DorroNo;

public class IAPManager : MonoBehaviour, IStoreListener
{
    private IStoreController m_controller;
    private IExtensionProvider m_extensions;

    private Action<Product[]> m_initHandler;
    /// <summary>
    /// Result handler for the purchase in progress. BuyProduct sets it, and it is cleared once the
    /// store reports success or failure.
    /// </summary>
    private HandleBuyResult m_buyHandler;

    public bool IsInitialized
    {
        get
        {
            return (m_controller != null && m_extensions != null);
        }
    }

    /// <summary>
    /// Returns only the products the store reports as purchasable, in store order. When IAP is not
    /// initialized it shows an error notice and returns an empty array rather than null.
    /// </summary>
    public Product[] GetAvailableProduct()
    {
        var result = new List<Product>();
        if (!IsInitialized)
        {
            Log.Warning("IAP not initialized");
            NoticeManager.Show(Localization.Get("ERROR_IAP_INIT"));
            return result.ToArray();
        }

        foreach (var product in m_controller.products.all)
        {
            if (!product.availableToPurchase)
            {
                Log.Trace("IAP product is not available from store. ({0})", product.metadata.localizedTitle);
            }
            else
            {
                Log.Trace("IAP product is available. {0}", product.metadata.localizedTitle);
                result.Add(product);
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// The outcome normally arrives later through ProcessPurchase or OnPurchaseFailed. The handler
    /// is called here, at once and with false, only when IAP is not initialized or when
    /// InitiatePurchase throws.
    /// </summary>
    public void BuyProduct(Product product, HandleBuyResult buyHandler)
    {
        try
        {
            if (IsInitialized)
            {
                this.m_buyHandler = buyHandler;
                this.m_controller.InitiatePurchase(product);
            }
            else
            {
                NoticeManager.Show(Localization.Get("ERROR_IAP_INIT"));
                Log.Warning("BuyProductID FAIL. Not initialized.");
                buyHandler.Invoke(false, product);
            }
        }
        catch(Exception e)
        {
            NoticeManager.Show(Localization.Get("ERROR_IAP_INIT"));
            Log.Warning("BuyProductID: FAIL. Exception during purchase. " + e);
            buyHandler.Invoke(false, product);
        }
    }

    /// <summary>
    /// Registers each product as consumable, with one Google Play id and one Apple App Store id
    /// under the shared title id.
    /// </summary>
    private void AddProduct(ConfigurationBuilder builder, string titleId, string googleId, string appleId)
    {
        builder.AddProduct(titleId, ProductType.Consumable, new IDs
        {
            { googleId, GooglePlay.Name },
            { appleId, AppleAppStore.Name }
        });
    }

    protected void Start()
    {
        // Cleared so that IsInitialized stays false during a retry from OnInitializeFailed until
        // OnInitialized runs again.
        m_controller = null;
        m_extensions = null;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Each product uses the same string as its title id and as both store ids.
        AddProduct(builder, "cookie_tier_1", "cookie_tier_1", "cookie_tier_1");
        AddProduct(builder, "cookie_tier_5", "cookie_tier_5", "cookie_tier_5");
        AddProduct(builder, "cookie_tier_9", "cookie_tier_9", "cookie_tier_9");
        AddProduct(builder, "cookie_tier_18", "cookie_tier_18", "cookie_tier_18");
        AddProduct(builder, "cookie_tier_50", "cookie_tier_50", "cookie_tier_50");

		AddProduct(builder, "package_a_tier_5", "package_a_tier_5", "package_a_tier_5");
		AddProduct(builder, "package_b_tier_5", "package_b_tier_5", "package_b_tier_5");
		AddProduct(builder, "package_c_tier_5", "package_c_tier_5", "package_c_tier_5");

		AddProduct(builder, "package_item_a_tier_5", "package_item_a_tier_5", "package_item_a_tier_5");
		AddProduct(builder, "package_item_b_tier_5", "package_item_b_tier_5", "package_item_b_tier_5");
		AddProduct(builder, "package_item_c_tier_5", "package_item_c_tier_5", "package_item_c_tier_5");

		AddProduct(builder, "package_hw_a_tier_3", "package_hw_a_tier_3", "package_hw_a_tier_3");
		AddProduct(builder, "package_hw_b_tier_3", "package_hw_b_tier_3", "package_hw_b_tier_3");
		AddProduct(builder, "package_hw_c_tier_3", "package_hw_c_tier_3", "package_hw_c_tier_3");
		AddProduct(builder, "package_hw_d_tier_3", "package_hw_d_tier_3", "package_hw_d_tier_3");
                                            
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Searches only purchasable products, so it returns null for an unknown id, for an unavailable
    /// product, or when IAP is not initialized.
    /// </summary>
    public Product FindProduct(string productId)
    {
        var products = GetAvailableProduct();
        for (int i = 0; i < products.Length; ++i)
        {
            if (products[i].definition.id == productId)
                return products[i];
        }

        return null;
    }

    /// <summary>
    /// Does not start initialization. If Start's initialization has not completed, it only shows a
    /// notice and never calls the handler.
    /// </summary>
    public void Initialize(Action<Product[]> handler)
    {
        if(IsInitialized)
        {
            if (handler != null)
                handler.Invoke(GetAvailableProduct());
        }
        else
        {
            NoticeManager.Show(Localization.Get("ERROR_IAP_INIT"));
        }
    }

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.m_controller = controller;
        this.m_extensions = extensions;
        Log.Trace("IAP Initalize succeeded.");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Log.Trace("IAP Initalize Failed.");
        Log.Warning(error.ToString());
        // Calls Start by name after five seconds, which rebuilds the configuration and initializes
        // again; this happens on every failure.
        Invoke("Start", 5.0f);
    }

    /// <summary>
    /// Validates the receipt locally with the store tangle data and the app identifier, then
    /// reports the result to the pending handler. It always returns Complete, so the store treats
    /// the transaction as finished even when validation fails.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        var validReceipt = true;
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);

            // For informational purposes, we list the receipt(s)
            Log.Trace("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Log.Trace("ProductID: {0} (Date: {1})", productReceipt.productID, productReceipt.purchaseDate);
                Log.Trace("TransactionID: {0}", productReceipt.transactionID);

                var google = productReceipt as GooglePlayReceipt;
                if (google != null)
                {
                    Log.Trace("PurchaseState: {0}", google.purchaseState);
                    Log.Trace("PurchaseToken: {0}", google.purchaseToken);
                }

                var iap = productReceipt as AppleInAppPurchaseReceipt;
                if(iap != null)
                {
                    Log.Trace("OriginalTransactionIdentifier: {0}", iap.originalTransactionIdentifier);
                    Log.Trace("CancellationDate: {0}", iap.cancellationDate);
                    Log.Trace("Quantity: {0}", iap.quantity);
                }
            }
        }
        catch (IAPSecurityException)
        {
            Log.Trace("Invalid receipt, not unlocking content");
            // A receipt that fails validation is reported to the handler as a failed purchase.
            validReceipt = false;
        }

        if(validReceipt)
        {
            this.m_buyHandler(true, e.purchasedProduct);
            this.m_buyHandler = null;
        }
        else
        {
            this.m_buyHandler(false, e.purchasedProduct);
            this.m_buyHandler = null;
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Log.Warning("IAP purchase failed. Product: {0}, Reason: {1}", i.metadata.localizedTitle, p.ToString());
        // Reports failure for the product the store names, then drops the handler so the next
        // purchase starts without one.
        this.m_buyHandler(false, i);
        this.m_buyHandler = null;
    }
    #endregion

    public delegate void HandleBuyResult(bool success, Product product);
}
