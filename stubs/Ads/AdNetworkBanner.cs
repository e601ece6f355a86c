// Stand-in for the ad network SDK's banner: no network answers on this host, so no banner ever loads or shows.
using UnityEngine;

namespace Ads
{
    /// <summary>
    /// A banner placement with no ad to show: never available, never shown, so its events never
    /// fire and keep no listeners.
    /// </summary>
    public class AdNetworkBanner : IBannerAd
    {
        public event Notification OnBannerShown { add { } remove { } }
        public event Notification OnBannerHidden { add { } remove { } }

        public bool IsAvailable()
        {
            return false;
        }

        public void Init(string adId, bool showOnLoad, BannerPos pos)
        {
            Debug.Log("AdNetworkBanner : " + adId + " has no ad to load.");
        }

        public void Show()
        {
        }

        public void Hide()
        {
        }

        public Rect BannerSize()
        {
            return new Rect(0f, 0f, 0f, 0f);
        }
    }
}
