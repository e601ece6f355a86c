/*
 * Popup wrapping an action to run when the asset download finishes.
 */
using System;
using UserInterface.System;

public class DownloadPopup
    : Popup
{
    private readonly Action _onComplete;

    public DownloadPopup(Action onComplete)
    {
        _onComplete = onComplete;
    }

    protected override string UiToLoad
    {
        get { return "DownloadPopup"; }
    }

    /// <summary>
    /// Logs the completion, then runs the action if one was given.
    /// </summary>
    public void Completed()
    {
        UnityEngine.Debug.Log("Download Complete");
        if (_onComplete != null)
        {
            _onComplete();
        }
    }

    /// <summary>
    /// Left empty so the back button cannot dismiss the download.
    /// </summary>
    public override void Escape()
    {
        //intentional no back button
    }
}
