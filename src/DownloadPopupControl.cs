/*
 * Starts the asset download after the opening animation, copies the downloader's progress into the
 * bars and texts every frame, and on completion notifies the DownloadPopup and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownloadPopupControl
    : AnimatedPopupControl
{
    [SerializeField] 
    private Text _downloadText;

    [SerializeField]
    private RectTransform _overallDownloadBar;

    [SerializeField]
    private RectTransform _segmentDownloadBar;

    [SerializeField]
    private Text _segmentProgress;

    public override void BeginPostAnimation()
    {
        // FinishedDownloading is passed as the download's completion callback.
        ParseModule.AssetLibrary.Download(FinishedDownloading);
        base.BeginPostAnimation();
    }

    private void Update()
    {
        SetOverallDownloadBarFill(ParseModule.AssetDownloader.overallProgress);
        SetSegmentDownloadBarFill(ParseModule.AssetDownloader.segmentProgress);
        SetSegmentCounter();
        _downloadText.text = ParseModule.AssetDownloader.description;
    }

    /// <summary>
    /// If the popup is not found, nothing runs and this popup stays open.
    /// </summary>
    private void FinishedDownloading()
    {
        var popup = GetPopup<DownloadPopup>();
        if (popup == null)
        {
            return;
        }
        popup.Completed();
        Close();
    }

    private void SetOverallDownloadBarFill(float newValue)
    {
        if (_overallDownloadBar == null)
        {
            return;
        }

        // The value is clamped to 0–1 and used as the right anchor, so 0.25 puts the bar's right
        // edge a quarter of the way across its parent.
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
        // Shows counts such as "3 / 10".
        _segmentProgress.text = ParseModule.AssetDownloader.completedSegments + " / " +  ParseModule.AssetDownloader.TotalSegments;
    }

    public override void ClosePostAnimation()
    {
        SetOverallDownloadBarFill(0f);
        // Also resets the downloader's shared overall value, not just the bar.
        ParseModule.AssetDownloader.overallProgress = 0f;
        base.ClosePostAnimation();
    }
}
