/*
 * Confirm and Cancel are ignored while the popup animates; Confirm runs the popup's callback
 * before closing.
 */
using UserInterface.System;

public class LifePurchasePopupControl : AnimatedPopupControl
{
	public void Confirm()
	{
		if (IsAnimating)
			return;

		LifePurchasePopup popup = GetPopup<LifePurchasePopup>();

		if (popup == null)
			return;

		popup.CallCallback();

		Close();
	}

	public void Cancel()
	{
		if (IsAnimating)
			return;

		Close();
	}

    /// <summary>
    /// Escape behaves exactly like Cancel, including the animation guard.
    /// </summary>
    public override void Escape()
    {
        Cancel();
    }
}
