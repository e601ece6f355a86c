/*
 * Shows asset download progress and, after BeginLoader, moves to the splash state once a 1.5
 * second minimum has passed and EndLoader has been called. Each frame, Update first copies the
 * state of ParseModule.AssetDownloader into the UI. The container is visible only while a download
 * runs, and during that time the two bars, the segment counter and the description are refreshed.
 * The timer and the loaded flag are independent, so EndLoader may arrive before or after the
 * minimum time has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

namespace UserInterface
{
    public class DownloadControl : UiControl
    {
        private const float _MAX_TICKER = 1.5f;
        private float _ticker;
        private bool _ticking;
        private bool _loaded;
        [SerializeField]
        private RectTransform _overallDownloadBar;
        [SerializeField]
        private RectTransform _segmentDownloadBar;
        [SerializeField]
        private Text _segmentProgress;
        [SerializeField]
        private Text _description;
        [SerializeField]
        private Text _username;
        [SerializeField]
        private GameObject _downloadContainer;


        public void BeginLoader()
        {
            _ticker = 0f;
            _ticking = true;
            SetUsername();
        }


        public void EndLoader()
        {
            _loaded = true;
        }


        private void Update()
        {
            UpdateDownload();

            // Before BeginLoader, and after the state change, only the download display runs.
            if (_ticking == false)
            {
                return;
            }

            // At 60 frames per second the ticker passes 1.5 after about 90 frames. From then on it
            // stops growing, and each frame only checks _loaded.
            if (_ticker > _MAX_TICKER)
            {
                if (_loaded == false)
                {
                    return;
                }
                // Cleared before the state change so later frames cannot request SplashState
                // again.
                _ticking = false;
                StateMachine.LoadNewState(new SplashState());
            }
            else
            {
                _ticker += Time.deltaTime;
            }
        }

        #region " Download bar display logic "
        private bool IsDownloading
        {
            get { return ParseModule.AssetDownloader.isDownloading; }
        }


        private float OverallDownloadProgress
        {
            get { return ParseModule.AssetDownloader.overallProgress; }
        }


        private float SegmentDownloadProgress
        {
            get { return ParseModule.AssetDownloader.segmentProgress; }
        }


        private int TotalSegments
        {
            get { return ParseModule.AssetDownloader.TotalSegments; }
        }


        private int CompleteSegments
        {
            get { return ParseModule.AssetDownloader.completedSegments; }
        }


        private string DownloadDescription
        {
            get { return ParseModule.AssetDownloader.description; }
        }


        private void SetOverallDownloadBarFill(float newValue)
        {
            if (_overallDownloadBar == null)
            {
                return;
            }
            // The fill is drawn by moving the right anchor, so 0.4 places it at 40% of the
            // parent's width. Values such as 1.3 or -0.2 are clamped to 1 or 0 first.
            newValue = Mathf.Clamp01(newValue);
            _overallDownloadBar.anchorMax = new Vector2(newValue, 1f);
        }


        private void SetSegmentDownloadBarFill(float newValue)
        {
            if (_segmentDownloadBar == null)
            {
                return;
            }
            newValue = Mathf.Clamp01(newValue);
            _segmentDownloadBar.anchorMax = new Vector2(newValue, 1f);
        }


        private void SetSegmentCounter()
        {
            // Shows completed over total, so 2 of 5 segments gives "2 / 5".
            _segmentProgress.text = CompleteSegments + " / " + TotalSegments;
        }


        private void SetDownloadDescription()
        {
            _description.text = DownloadDescription;
        }


        private void SetUsername()
        {
            _username.text = ParseModule.UserController.LocalUser.Username;
        }


        private void UpdateDownload()
        {
            bool currentlyDownloading = IsDownloading;
            // Compares first so that SetActive runs only when the downloading state flips, not on
            // every frame.
            if (_downloadContainer.activeSelf != currentlyDownloading)
            {
                _downloadContainer.SetActive(currentlyDownloading);
            }
            // While idle, the bars and texts keep their last values until a download runs again.
            if (currentlyDownloading == false)
            {
                return;
            }

            SetOverallDownloadBarFill(OverallDownloadProgress);
            SetSegmentDownloadBarFill(SegmentDownloadProgress);
            SetSegmentCounter();
            SetDownloadDescription();
        }
        #endregion
    }
}
