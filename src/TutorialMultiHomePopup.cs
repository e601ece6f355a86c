/*
 * Declares the multi-home tutorial popup by naming the UI it loads.
 */
using UserInterface.System;

public class TutorialMultiHomePopup : Popup {
	protected override string UiToLoad { get { return "TutorialMultiHomePopup"; } }
}
