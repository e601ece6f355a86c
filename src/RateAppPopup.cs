/*
 * Popup that loads the UI named RateAppPopup and adds no behaviour.
 */
using ParseModule.LocalData;
using UnityEngine;

using UnityEngine.UI;

using UserInterface.System;

public class RateAppPopup : Popup
{
    protected override string UiToLoad => "RateAppPopup";
    
}
