// Stand-in for the ad network SDK's full-screen ads (interstitials and videos): no network answers on this host, so every show reports AdResult.NoneAvailable.
using UnityEngine;

namespace Ads
{
    /// <summary>
    /// A full-screen placement with no ad to show: it never opens, so its events never fire and
    /// keep no listeners.
    /// </summary>
    public class AdNetworkFullScreen : IFullScreenAd
    {
        public event Notification OnAdOpened { add { } remove { } }
        public event Notification OnAdClosed { add { } remove { } }

        public bool IsAvailable()
        {
            return false;
        }

        public void Init(string adId)
        {
            Debug.Log("AdNetworkFullScreen : " + adId + " has no ad to load.");
        }

        /// <summary>
        /// Opens nothing and answers NoneAvailable at once.
        /// </summary>
        public void ShowAd(System.Action<AdResult> callback = null, bool incentivised = false)
        {
            if (callback != null)
            {
                callback(AdResult.NoneAvailable);
            }
        }
    }
}
