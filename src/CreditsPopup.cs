using UserInterface.System;

/// <summary>
/// Popup that loads the CreditsPopup UI and carries no data.
/// </summary>
public class CreditsPopup
    : Popup
{
    protected override string UiToLoad
    {
        get { return "CreditsPopup"; }
    }
}
