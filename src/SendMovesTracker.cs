/*
 * Daily tracker with a 24-hour interval whose popup is a SendMovesPopup built with a null
 * argument, handed straight to the callback when one is given.
 */
using UnityEngine;
using System;
using UserInterface.System;

public class SendMovesTracker : DailyPopupTracker
{
    public override TimeSpan RefreshRate
    {
        get
        {
            return new TimeSpan(24, 00, 0);
        }
    }

    public override string Name
    {
        get
        {
            return "SendMoves";
        }
    }

    public override void CreatePopup(Action<Popup> callback)
    {
        if (callback != null)
            callback(new SendMovesPopup(null));
    }
}
