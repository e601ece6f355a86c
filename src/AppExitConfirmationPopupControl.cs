/*
 * Confirm button that quits the application unless the popup is still animating.
 */
using UnityEngine;

public class AppExitConfirmationPopupControl
    : AnimatedPopupControl
{
    public void ConfirmQuit()
    {
        if (IsAnimating)
        {
            return;
        }
        Close();
        Application.Quit();
    }
}
