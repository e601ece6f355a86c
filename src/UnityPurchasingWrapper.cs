/*
 * Adapts Unity IAP to the game's IBill billing interface. Init registers the game's product
 * definitions and starts asynchronous initialization with this object as the store listener. Unity
 * IAP then calls OnInitialized or OnInitializeFailed, and both report through the cached init
 * callback. Purchase forwards one product purchase at a time and keeps the caller's callback until
 * ProcessPurchase or OnPurchaseFailed uses it and clears it. The store controller and extension
 * provider set in OnInitialized are the state every other query checks before it touches the
 * catalogue.
 */
using System;
using System.Collections.Generic;
using Purchasing;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using Product = UnityEngine.Purchasing.Product;

#pragma warning disable 0618

/// <summary>
/// Billing implementation backed by Unity's own purchasing system.
/// </summary>
public class UnityPurchasingWrapper : IStoreListener, IBill
{
    private IStoreController m_StoreController;
    private IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Init callback, kept until Unity IAP reports the initialization outcome; it is not cleared
    /// afterwards.
    /// </summary>
    private Action<BillerState, Dictionary<string, string>> _initCache;
    /// <summary>
    /// Only one pending purchase callback exists; starting a second purchase before the first
    /// finishes replaces it.
    /// </summary>
    private OnPurchased _onPurchasedCache;
    public UnityPurchasingWrapper()
    {
    }

    public void Init(List<Purchasing.ProductDefinition> products, Action<BillerState, Dictionary<string, string>> callback)
    {
        // Once initialized, a repeated Init returns without invoking its callback at all.
        if (IsInitialized())
            return;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        _initCache = callback;

        for (int i = 0; i < products.Count; i++)
        {
            Debug.Log(products[i].id);
            // For example, a definition with isConsumable true is added as Consumable, and one
            // with false as NonConsumable.
            builder.AddProduct(products[i].id, products[i].isConsumable ? UnityEngine.Purchasing.ProductType.Consumable : UnityEngine.Purchasing.ProductType.NonConsumable);
        }
        // Returns before the store answers; results arrive later through the IStoreListener
        // methods on this object.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void Purchase(string productId, OnPurchased callback)
    {
        // If Purchasing has been initialized ...
        try
        {
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                    // Cached only on this path; the not-found and not-initialized paths answer the
                    // callback at once instead.
                    _onPurchasedCache = callback;
                                        
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    if(callback != null)
                        callback(PurchaseResult.Failed, string.Empty, "Product is either not found or is not available for purchase");

                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
                if (callback != null)
                    callback(PurchaseResult.Failed, string.Empty, "BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            if(callback != null)
                callback(PurchaseResult.Failed, string.Empty, "Exception during purchase. " + e);
        }
    }

    public string GetCurrencyCode()
    {
        if (!IsInitialized())
            return string.Empty;

        var products = m_StoreController.products.all;

        if (products == null || products.Length == 0)
            return string.Empty;
        // The code of the first product is taken as the code for the whole catalogue.
        return products[0].metadata.isoCurrencyCode;
    }

    public List<string> DurablePurchases()
    {
        List<string> toret = new List<string>();

        if (!IsInitialized())
            return toret;

        var products = m_StoreController.products.all;

        if (products == null)
            return toret;

        for (int i = 0; i < products.Length; i++)
        {
            // Selection uses only the definition type; no receipt or ownership data is read.
            if (products[i].definition.type == UnityEngine.Purchasing.ProductType.NonConsumable)
            {
                toret.Add(products[i].definition.id);
            }
        }

        return toret;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        if (_initCache != null)
            _initCache(BillerState.Failed, new Dictionary<string, string>());
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Successful purchase
        if (_onPurchasedCache != null)
            _onPurchasedCache(Purchasing.PurchaseResult.Succeeded, e.purchasedProduct.receipt, string.Empty);

        // When no callback is cached, nothing is reported, yet returning Complete still tells
        // Unity IAP the purchase is finished and need not be delivered again.
        _onPurchasedCache = null;

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {

        PurchaseResult reason = PurchaseResult.Failed;
        // A user cancellation becomes Cancelled; every other reason becomes Failed, with the
        // reason's enum name as the error text.
        if (p == PurchaseFailureReason.UserCancelled)
        {
            reason = PurchaseResult.Cancelled;
        }
        else
        {
            reason = PurchaseResult.Failed;
        }

        if(_onPurchasedCache != null)
            _onPurchasedCache(reason, string.Empty, p.ToString());

        _onPurchasedCache = null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Guards against either reference arriving null, in which case the init callback is never
        // called.
        if (!IsInitialized())
            return;

        var productIDs = new Dictionary<string, string>();

        var products = m_StoreController.products.all;
        for (int i = 0; i < products.Length; i++)
        {
            // Maps each product ID to its localized price string, for example an ID mapped to
            // "$0.99"; Dictionary.Add throws if two products share an ID.
            productIDs.Add(products[i].definition.id, products[i].metadata.localizedPriceString);
        }

        if (_initCache != null)
            _initCache(BillerState.Ready, productIDs);
    }
}
