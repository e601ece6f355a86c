/*
 * Confirmation popup that loads the "LifePurchasePopup" UI and holds an optional action, which
 * CallCallback runs when the control's Confirm is pressed.
 */
using UnityEngine;
using UserInterface.System;
using System;

public class LifePurchasePopup : Popup
{
    #region implemented abstract members of Popup

    Action _callback;

    public LifePurchasePopup(Action callback)
    {
        //null callbacks are accepted
        _callback = callback;
    }

    protected override string UiToLoad
    {
        get
        {
            return "LifePurchasePopup";
        }
    }

    #endregion

    /// <summary>
    /// Does nothing when the popup was built without a callback.
    /// </summary>
    public void CallCallback()
    {
        if (_callback != null)
        {
            _callback();
        }
    }
}
