/*
 * Popup model for confirming a quit or a retry. It carries the level data and the retry flag, and
 * ForceClose forwards to its control.
 */
using UserInterface.System;

public class QuitConfirmationPopup : Popup
{
  protected override string UiToLoad { get { return "QuitConfirmationPopup"; } }
  public bool IsRetry { get; private set; }
  public LevelData Data { get; private set; }

  public QuitConfirmationPopup( LevelData levelData, bool retry = false )
  {
    IsRetry = retry;
    Data = levelData;
  }

  public void ForceClose()
  {
    GetControl<QuitConfirmationPopupControl>().ForceClose();
  }
}
