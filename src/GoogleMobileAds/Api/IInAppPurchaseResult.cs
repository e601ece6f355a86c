namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Result provided after purchase.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Finalize purchase on Android. This should be called after any developer specific 
        /// purchase finished handling. After this call is made the product should be in the user's 
        /// ownership. User may re-download this product.
        /// </summary>
        void FinishPurchase();

        /// <summary>
        /// Contains the Google Play Developer Product ID (SKU) or iOS product ID on which the 
        /// developer called BillingFlowParams.newBuilder().setSku 
        /// </summary>
        string ProductId
        { get; }
    }
}
