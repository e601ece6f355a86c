/*
 * Popup model for a failed quickplay level. TriggerFail spawns it with the level data and plays
 * the almost-there sound.
 */
using UserInterface.Store;
using UserInterface.System;

public class QuickplayFailPopup : Popup
{
  public LevelData Data { get; private set; }
  protected override string UiToLoad { get { return "QuickplayFailPopup"; } }

  public QuickplayFailPopup( LevelData data )
  {
    Data = data;
  }

  public static void TriggerFail( LevelData data )
  {
    PopupMachine.Spawn(new QuickplayFailPopup(data), false);
    AudioPool.Instance.PlaySound( Audio.GetClip( "almostThere" ) );
  }
}
