/*
 * Buttons for the fail popup. Play on only closes, hint closes and opens the hint store, and menu
 * exits quickplay with the popup's level data.
 */
using UserInterface.Store;
using UserInterface.System;

public class QuickplayFailPopupControl : AnimatedPopupControl
{
  public void PlayOn()
  {
    Close();
  }

  public void GetHint()
  {
    Close();
    StorePopup.SpawnHintStore( true );
  }

  public void ToMenu()
  {
    var popup = GetPopup<QuickplayFailPopup>();
    if( popup == null )
    {
      Close();
      return;
    }
    LevelEndNavigation.QuickplayExit(popup.Data);
    Close();
  }
}
