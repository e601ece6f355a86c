/*
 * Both buttons route to Close, which runs the owning AnimalStoreIntroPopup's Callback when that
 * popup is found and then closes normally.
 */
using UnityEngine;

public class AnimalStoreIntroPopupControl
    : AnimatedPopupControl
{
    public void ButtonClose()
    {
        Close();
    }

    public void ButtonOkay()
    {
        Close();
    }

    public override void Close()
    {
        var popup = GetPopup<AnimalStoreIntroPopup>();
        if (popup != null)
        {
            popup.Callback();
        }
        base.Close();
    }
}
