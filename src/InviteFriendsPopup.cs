using UserInterface.System;

/// <summary>
/// Lists the friends who do not play yet so the player can invite them; the control fetches the
/// list when it starts.
/// </summary>
public class InviteFriendsPopup : Popup
{
    protected override string UiToLoad
    {
        get { return "InviteFriendsPopup"; }
    }
}
