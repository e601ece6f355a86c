/*
 * Control for the acorn purchase popup. On opening, it fills the main text from a localized format
 * with the product's plain-text name and price. Confirm runs the popup's callback and then closes,
 * and Cancel or Escape only closes.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

public class QuickplayAcornPurchasePopupControl : AnimatedPopupControl
{
  [SerializeField]
  private Text _mainText;

  public override void BeginPopup()
  {
    base.BeginPopup();
    if( _mainText == null )
      return;

    var popup = GetPopup<QuickplayAcornPurchasePopup>();
    if( popup == null )
    {
      _mainText.text = string.Empty;
      return;
    }

    var product = popup.DisplayProduct.GetDisplayName();
    product = product.RichToPlainText();

    var amount = popup.DisplayProduct.GetPrice();

    var format = ScriptLocalization.Get( "QPCONFIRM_SubText" );
    _mainText.text = string.Format( format, product, amount );
  }

  public void Confirm()
  {
    // Presses are ignored while the popup animates.
    if( IsAnimating )
      return;
    var popup = GetPopup<QuickplayAcornPurchasePopup>();
    if( popup == null )
      return;
    popup.Callback();
    Close();
  }

  public void Cancel()
  {
    if( IsAnimating )
      return;
    Close();
  }

  public override void Escape()
  {
    Cancel();
  }
}
