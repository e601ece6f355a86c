namespace GoogleMobileAds.Api
{
    using GoogleMobileAds.Common;

    /// <summary>
    /// You may implement this interface when using in-app purchase events in order to determine what action to take on the result of a purchase. 
    /// https://developers.google.com/admob/android/inapp-billing
    /// </summary>
    public interface IInAppPurchaseHandler
    {
        /// <summary>
        /// Called when a product has been purchased. 
        /// On Android billing sku is produced as a result of a call to the developer-provided public key. 
        /// On iOS billing sku is the product ID. 
        /// </summary>
        void OnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// On Android returns true if sku is a managed (non-consumable) item, or false if it is un-managed (consumable). 
        /// Because the Google Play service does not include information on whether the item is consumable or non-consumable, 
        /// the Mobile Ads SDK will always call this function Android and does not automatically assume the purchase will be 
        /// consumable. Purchases just show ads by default. On iOS this function always returns true as managing purchases is 
        /// done by the developer. 
        /// </summary>
        bool IsValidPurchase(string sku);

        /// <summary>
        /// Android public key.
        /// </summary>
        string AndroidPublicKey
        { get; }
    }
}
