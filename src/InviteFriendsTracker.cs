using UnityEngine;
using System;
using UserInterface.System;

public class InviteFriendsTracker : DailyPopupTracker
{
    public override TimeSpan RefreshRate
    {
        get
        {
            // 24 hours between reveals.
            return new TimeSpan(24, 00, 0);
        }
    }

    public override string Name
    {
        get
        {
            return "InviteFriends";
        }
    }

    public override void CreatePopup(Action<Popup> callback)
    {
        if (callback != null)
            callback(new InviteFriendsPopup());
    }

    /// <summary>
    /// The invite popup has too many benefits to not be shown the first run
    /// </summary>
    public override bool CanShowFirstRun()
    {
        // Allowed on the first run, unlike the base tracker.
        return true;
    }
}
