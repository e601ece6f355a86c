/*
 * Popup model for a roadblock's levels. It hands its level data to the control in Begin.
 */
using UnityEngine;
using UserInterface.System;

public class RoadblockLevelsPopup : Popup
{
  protected override string UiToLoad { get { return "RoadblockLevelsPopup"; } }
  private readonly LevelData _data;

  public RoadblockLevelsPopup( LevelData data )
  {
    _data = data;
  }

  //this function calculates the inner progress of  a particular roadblock 
  public int GetInnerProgress()
  {
    // Clamps progress into 0..LevelsPerRoadblock-1. With 3 levels per roadblock, a progress level
    // of 5 gives 2.
    return Mathf.Clamp(StorageMediator.Progress.level, 0, StorageMediator.LevelsPerRoadblock - 1);
    
  }
 
  public override void Begin()
  {
    base.Begin();
    var control = GetControl<RoadblockLevelsPopupControl>();
    if( control == null )
      return;
     control.SetData( _data );
  }
}
