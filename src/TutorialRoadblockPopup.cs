/*
 * Declares the roadblock tutorial popup and its animated control, which adds nothing to the base.
 */
using UnityEngine;
using UserInterface.System;

public class TutorialRoadblockPopup : Popup
{

    protected override string UiToLoad
    {
        get { return "TutorialRoadblockPopup"; }
    }

}

public class TutorialRoadblockPopupControl : AnimatedPopupControl { }
