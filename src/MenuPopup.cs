/*
 * Popup whose only customization is loading the UI named "MenuPopup".
 */
using UserInterface.System;
using UnityEngine;


public class MenuPopup : Popup
{
    #region implemented abstract members of Popup

    protected override string UiToLoad
    {
        get
        {
            return "MenuPopup";
        }
    }

    #endregion
}
