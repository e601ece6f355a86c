namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    /// <summary>
    /// Listener for in-app purchase.
    /// </summary>
    internal interface IInAppPurchaseListener
    {
        /// <summary>
        /// In-app purchase finished.
        /// </summary>
        void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// Is valid purchase.
        /// </summary>
        bool FireIsValidPurchase(string sku);
    }
}
