/// <summary>
/// Closes the win popup, then runs its stored action; if the popup cannot be found it logs an error
/// and loads the map state instead.
/// </summary>
public class RoadblockWinPopupControl : AnimatedPopupControl
{
    public void CallCallback()
    {
        Close();

        RoadblockWinPopup p = GetPopup<RoadblockWinPopup>();
        if(p == null)
        {
            UnityEngine.Debug.LogError("Something is super bad with the roadblock ending - popup doesn't exist");
            UserInterface.System.StateMachine.LoadNewState(new UserInterface.MapState(false));
            return;
        }
        p.CallCallback();
    }
}
