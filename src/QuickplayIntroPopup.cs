/*
 * Popup model for the quickplay intro, naming only its UI.
 */
using UserInterface.System;

public class QuickplayIntroPopup : Popup
{
  protected override string UiToLoad { get { return "QuickplayIntroPopup"; } }
}
