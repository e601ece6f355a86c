/*
 * Popup model for a quickplay deal offer. It keeps a product, a state and a starter flag and
 * passes them to its spawned control's Init in Begin.
 */
using System;
using Purchasing;
using UnityEngine.UI;
using UserInterface.System;

public class QuickplayDealPopup : Popup
{
  private Product _product;
  private IState _state;
  private bool _starter;

  public QuickplayDealPopup( Product product, IState state, bool starter )
  {
    _product = product;
    _state = state;
    _starter = starter;
  }

  protected override string UiToLoad { get { return "QuickplayDealPopup"; } }

  public override void Begin()
  {
    base.Begin();
    // Throws if the spawned control is not a QuickplayDealPopupControl.
    var control = SpawnedControl as QuickplayDealPopupControl;
    if( control == null )
      throw new Exception( "Not sure how this happened but it did" );

    control.Init(_product, _state, _starter);
  }
}
