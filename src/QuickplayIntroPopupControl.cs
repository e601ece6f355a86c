/*
 * Both intro buttons close the popup and do nothing else.
 */
using UserInterface.System;

public class QuickplayIntroPopupControl : AnimatedPopupControl
{
  public void ButtonClose()
  {
    Close();
  }

  public void ButtonOkay()
  {
    Close();
  }
}
