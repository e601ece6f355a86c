/// <summary>
/// Runs the skip action and then closes the popup when confirmed, or just closes on cancel or
/// escape; both choices are ignored mid-animation.
/// </summary>
public class RoadblockSkipPopupControl : AnimatedPopupControl
{
    public void Confirm()
    {
        if (IsAnimating) return;

        RoadblockSkipPopup p = GetPopup<RoadblockSkipPopup>();

        if (p == null)
            return;

        p.CallCallback();

        Close();
    }
    public void Cancel()
    {
        if (IsAnimating) return;
        Close();
    }

    public override void Escape()
    {
        Cancel();
    }
}
