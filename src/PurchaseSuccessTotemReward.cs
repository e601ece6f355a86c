/*
 * Shows a totem reward as one matching icon plus a number counting from the packet's from value to
 * its to value. Prepare sets the icon, the starting number and the duration, and then Lerp starts
 * the count.
 */
using UnityEngine;

public class PurchaseSuccessTotemReward : MonoBehaviour
{
    [SerializeField]
    LerpIntText _lerpIntText;

    [SerializeField]
    GameObject[] _icons;

	public void Lerp(TotemRewardPacket packet)
    {
        LerpBetween(packet.from, packet.to);
    }

    public void LerpBetween(int from, int to)
    {
        _lerpIntText.LerpBetween(from, to);
    }
    public void LerpTo(int to)
    {
        _lerpIntText.LerpTo(to);
    }

    public void Prepare(TotemRewardPacket packet)
    {
        SetType(packet.type);
        if(packet.type == TotemRewardPacket.Type.Life)
        {
            // Life rewards also pass LifeTracker.MaxLives to the text as an extra value.
            _lerpIntText.SetExtra(true, LifeTracker.MaxLives);
        }
        // The duration grows with the amount gained, 0.15 per unit: from 2 to 6 gives 0.6.
        _lerpIntText.SetLerpTime((packet.to - packet.from) * 0.15f);
        _lerpIntText.SetTo(packet.from);
    }

    public void SetType(TotemRewardPacket.Type type)
    {
        SetType((int)type);
    }

    public void SetType(int type)
    {
        // Icons are matched by the enum's integer value. Only the icon at that index stays active,
        // and a value outside the array hides every icon.
        for(int i = 0; i < _icons.Length; i++)
        {
            _icons[i].SetActive(i == type);
        }
    }
}
