using UserInterface.System;

/// <summary>
/// Tells the player they have finished every level there is so far.
/// </summary>
public class FinishedAllPopup : Popup
{
    protected override string UiToLoad
    {
        get { return "FinishedAllPopup"; }
    }
}
