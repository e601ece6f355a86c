/*
 * Hides the close button when a close begins.
 */
using UnityEngine;

public class CreditsPopupControl
    : AnimatedPopupControl 
{
    [SerializeField]
    private LerpCanvasGroup _closeButton;

    public override void Close()
    {
        // The hide is skipped while animating, but base.Close still runs.
        if (!IsAnimating)
        {
            _closeButton.SetVisible(false);
        }
        base.Close();
    }
}
