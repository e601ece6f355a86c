using System;
using System.Collections;
using UnityEngine;
using UserInterface.System;

namespace Ads
{
    /// <summary>
    /// The game's ad placements: the banner, the interstitial and the rewarded video, each over
    /// the ad network.
    /// </summary>
    public static class AdVendor
    {
        private const string _BANNER_ID = "banner";
        private const string _INTERSTITIAL_ID = "interstitial";
        private const string _VIDEO_ID = "rewardedVideo";

        public static readonly BannerAdVendor Banner = new BannerAdVendor(new AdNetworkBanner(), _BANNER_ID);
        public static readonly FullScreenAdVendor Interstitial = new FullScreenAdVendor(new AdNetworkFullScreen(), _INTERSTITIAL_ID);
        public static readonly FullScreenAdVendor Video = new FullScreenAdVendor(new AdNetworkFullScreen(), _VIDEO_ID);

        private static Coroutine _autoInterstitial;

        /// <summary>
        /// Shows an interstitial by itself: first after firstAfter minutes, then every interval
        /// minutes, each time one is available and no popup is open.
        /// </summary>
        public static void SetupAutoInterstitial(int firstAfter, int interval)
        {
            if (_autoInterstitial != null)
            {
                return;
            }
            _autoInterstitial = I2.CoroutineManager.Start(AutoInterstitial(firstAfter * 60f, interval * 60f));
        }

        private static IEnumerator AutoInterstitial(float firstAfter, float interval)
        {
            yield return new WaitForSeconds(firstAfter);
            while (true)
            {
                if (!PopupMachine.IsPopupActive && Interstitial.IsAvailable(false))
                {
                    Interstitial.Launch(null);
                }
                yield return new WaitForSeconds(interval);
            }
        }
    }

    /// <summary>
    /// The banner at the bottom of the screen. Listeners hear when it appears or goes, with the
    /// share of the screen's height it covers.
    /// </summary>
    public class BannerAdVendor
    {
        public delegate void BannerDisplayChanged(bool show, float screenPercentage);
        public event BannerDisplayChanged onBannerDisplayChanged;

        private readonly IBannerAd _ad;
        private readonly string _adId;
        private bool _showing;
        private bool _isPortrait = true;

        public BannerAdVendor(IBannerAd ad, string adId)
        {
            _ad = ad;
            _adId = adId;
            _ad.OnBannerShown += () => SetShowing(true);
            _ad.OnBannerHidden += () => SetShowing(false);
        }

        public void Init(bool showOnLoad)
        {
            _ad.Init(_adId, showOnLoad, BannerPos.Bottom);
        }

        public void Show()
        {
            _ad.Show();
        }

        public void Hide()
        {
            _ad.Hide();
        }

        public bool IsBannerShowing()
        {
            return _showing;
        }

        public void SetupOrientation(bool isPortrait)
        {
            _isPortrait = isPortrait;
        }

        /// <summary>
        /// A turn of the screen changes the banner's share of it, so a shown banner is reported
        /// again.
        /// </summary>
        public void OnRotated(bool isPortrait)
        {
            if (_isPortrait == isPortrait)
            {
                return;
            }
            _isPortrait = isPortrait;
            if (_showing)
            {
                SetShowing(true);
            }
        }

        private void SetShowing(bool show)
        {
            _showing = show;
            if (onBannerDisplayChanged != null)
            {
                float share = show && Screen.height > 0 ? _ad.BannerSize().height / Screen.height : 0f;
                onBannerDisplayChanged(show, share);
            }
        }
    }

    /// <summary>
    /// A full-screen ad placement. The game's music and effects are silenced while an ad is open
    /// and set back as they were when it closes.
    /// </summary>
    public class FullScreenAdVendor
    {
        private readonly IFullScreenAd _ad;
        private readonly string _adId;

        private ToggleAudio _muteMusic;
        private ToggleAudio _muteEffects;
        private IsAudioOn _isMusicOn;
        private IsAudioOn _isEffectsOn;
        private bool _musicWasOn;
        private bool _effectsWereOn;

        public FullScreenAdVendor(IFullScreenAd ad, string adId)
        {
            _ad = ad;
            _adId = adId;
            _ad.OnAdOpened += SilenceAudio;
            _ad.OnAdClosed += RestoreAudio;
        }

        public void Init()
        {
            _ad.Init(_adId);
        }

        /// <summary>
        /// True when an ad is ready; when none is and showError is set, a warning is logged. The
        /// callers tell the player themselves.
        /// </summary>
        public bool IsAvailable(bool showError = true)
        {
            bool available = _ad.IsAvailable();
            if (!available && showError)
            {
                Debug.LogWarning("AdVendor : " + _adId + " has no ad available.");
            }
            return available;
        }

        /// <summary>
        /// Shows an ad; the callback hears how it ended, NoneAvailable when there was none.
        /// </summary>
        public void Launch(Action<AdResult> callback, bool incentivised = false)
        {
            _ad.ShowAd(callback, incentivised);
        }

        /// <summary>
        /// The game's audio switches, used to silence it while an ad is open.
        /// </summary>
        public void SetAudioDelegates(ToggleAudio muteMusic, ToggleAudio muteEffects, IsAudioOn isMusicOn, IsAudioOn isEffectsOn)
        {
            _muteMusic = muteMusic;
            _muteEffects = muteEffects;
            _isMusicOn = isMusicOn;
            _isEffectsOn = isEffectsOn;
        }

        private void SilenceAudio()
        {
            _musicWasOn = _isMusicOn != null && _isMusicOn();
            _effectsWereOn = _isEffectsOn != null && _isEffectsOn();
            if (_musicWasOn && _muteMusic != null)
            {
                _muteMusic(true);
            }
            if (_effectsWereOn && _muteEffects != null)
            {
                _muteEffects(true);
            }
        }

        private void RestoreAudio()
        {
            if (_musicWasOn && _muteMusic != null)
            {
                _muteMusic(false);
            }
            if (_effectsWereOn && _muteEffects != null)
            {
                _muteEffects(false);
            }
        }
    }
}
