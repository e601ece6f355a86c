/*
 * Opens the bridge tutorial popup by naming the UI it loads.
 */
using UserInterface.System;

public class TutorialBridgePopup : Popup
{

    protected override string UiToLoad
    {
        get { return "TutorialBridgePopup"; }
    }

}
