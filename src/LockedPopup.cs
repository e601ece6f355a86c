using UnityEngine;
using UserInterface.System;

/// <summary>
/// Popup to show whenever the user tries to access a locked piece of content
/// </summary>
public class LockedPopup : Popup
{
    protected override string UiToLoad
    {
        get
        {
            // Name of the UI resource loaded for this popup.
            return "LockedPopup";
        }
    }
}
