/*
 * Shows a purchase-success popup: StoreSuccessPopup carries the bought ProductSlideData, and its
 * control writes that product's name into a text field when the popup begins.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

using UserInterface.System;

public class StoreSuccessPopup : Popup
{

    public StoreSuccessPopup(ProductSlideData data)
    {

        ProductData = data;
    }

    protected override string UiToLoad
    {

        get { return "StoreSuccessPopup"; }
    }

    public ProductSlideData ProductData { get; private set; }

}

public class StoreSuccessPopupControl : PopupControl
{

    [SerializeField]
    private Text _goldDisplay;

    public override void BeginPopup()
    {

        base.BeginPopup();

        // Stops early when the text field is unassigned or the current popup isn't a
        // StoreSuccessPopup.
        if (_goldDisplay == null)
        {

            return;
        }

        StoreSuccessPopup popup = GetPopup<StoreSuccessPopup>();
        if (popup == null)
        {

            return;
        }
		_goldDisplay.text = popup.ProductData.product.name;
    }
}
