using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows what was bought or won: its image and name and, for a totem prize, the count running from
/// the old amount to the new. Closing a totem prize lets the totem screen show its buttons again.
/// </summary>
public class PurchaseSuccessPopupControl : AnimatedPopupControl
{
    [SerializeField]
    private Transform _imageParent;

    [SerializeField]
    private Text _productName;

    [SerializeField]
    private PurchaseSuccessTotemReward _totemReward;

    private bool _isTotem;
    private bool _usePacket;
    private TotemRewardPacket _packet;

    public override void BeginPopup()
    {
        base.BeginPopup();

        PurchaseSuccessPopup popup = GetPopup<PurchaseSuccessPopup>();
        if (popup == null)
        {
            return;
        }

        _isTotem = popup.IsTotem;
        _usePacket = popup.UsePacket;
        _packet = popup.TotemPacket;

        _productName.text = popup.ProductName;

        if (popup.SuccessImg != null)
        {
            GameObject image = Instantiate(popup.SuccessImg);
            image.transform.SetParent(_imageParent, false);
        }

        _totemReward.gameObject.SetActive(_usePacket);
        if (_usePacket)
        {
            _totemReward.Prepare(_packet);
        }
    }

    /// <summary>
    /// The count runs once the popup is fully open.
    /// </summary>
    public override void BeginPostAnimation()
    {
        base.BeginPostAnimation();

        if (_usePacket)
        {
            _totemReward.Lerp(_packet);
        }
    }

    public override void ClosePostAnimation()
    {
        base.ClosePostAnimation();

        if (_isTotem)
        {
            TotemMachine.CallEnd();
        }
    }
}
