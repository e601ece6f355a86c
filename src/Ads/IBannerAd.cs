/**
 *	This interface contains all required logic to invoke an instance of a banner ad.
 */

using UnityEngine;

namespace Ads
{
    /// <summary>
    /// The placement ID and position are only given at Init. The interface offers no other way to
    /// change them.
    /// </summary>
    public interface IBannerAd
    {
        #region variables

        //Events to listen for if required, so can perform a custom action.
        event Notification OnBannerShown;
        /// <summary>
        /// Notification handlers take no arguments, so subscribers must read any banner state
        /// themselves.
        /// </summary>
        event Notification OnBannerHidden;

        #endregion

        /// <summary>
        /// Sanity check used to verify is the network connection is sufficient to load an ad.
        /// </summary>
        /// <returns>True if currently available.</returns>
        bool IsAvailable();

        /// <summary>
        /// Loads the ad instance with the underlying controller.
        /// </summary>
        /// <param name="adId">Unity id of the specific ad placement.</param>
        /// <param name="showOnLoad">Automatically display on initialisation</param>
        /// <param name="pos">Position at the top or bottom of the screen.</param>
        void Init(string adId, bool showOnLoad, BannerPos pos);

        //Primary interaction functions for players that will be delegated by the underlying controller.
        void Show();
        void Hide();

        /// <summary>
        /// Returns a Rect, so callers get position as well as size. pos is only set through Init.
        /// </summary>
        Rect BannerSize();
    }
}
