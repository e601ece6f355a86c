/*
 * Popup model for confirming a quickplay acorn purchase. It holds the product to display and an
 * optional action that Callback runs.
 */
using System;
using Purchasing;
using UserInterface.Store;
using UserInterface.System;

public class QuickplayAcornPurchasePopup : Popup
{
  private readonly Action _callback;
  protected override string UiToLoad { get { return "QuickplayAcornPurchasePopup"; } }
  public Product DisplayProduct { get; private set; }

  public QuickplayAcornPurchasePopup( Product product, Action callback )
  {
    DisplayProduct = product;
    _callback = callback;
  }

  public void Callback()
  {
    if( _callback != null )
      _callback();
  }
}
