/*
 * Holds what the purchase-success UI shows: an image, a product name and whether the item is a
 * totem. The first constructor leaves TotemPacket unset and UsePacket false. The second always
 * marks the item as a totem and sets UsePacket, so the reward packet is used.
 */
using UnityEngine;
using UnityEngine.UI;

using UserInterface.System;

public class PurchaseSuccessPopup : Popup
{
	
    protected override string UiToLoad { get { return "PurchaseSuccessPopup"; } }

    public GameObject SuccessImg { get; private set; }
    public string ProductName { get; private set; }

    public bool IsTotem { get; private set; }

    public bool UsePacket { get; private set; }

    public TotemRewardPacket TotemPacket { get; private set; }



    public PurchaseSuccessPopup ( GameObject successImg, string productName, bool isTotem = false )
    {
        this.SuccessImg = successImg;
        this.ProductName = productName;
        this.IsTotem = isTotem;

        this.UsePacket = false;
    }

    public PurchaseSuccessPopup(GameObject successImg, string productName, TotemRewardPacket totemPacket)
    {
        this.SuccessImg = successImg;
        this.ProductName = productName;
        this.TotemPacket = totemPacket;

        this.IsTotem = true;
        this.UsePacket = true;
    }
}
