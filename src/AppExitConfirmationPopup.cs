/// <summary>
/// Popup that loads the AppExitConfirmationPopup UI and carries no data.
/// </summary>
public class AppExitConfirmationPopup
    : UserInterface.System.Popup
{
    protected override string UiToLoad
    {
        get { return "AppExitConfirmationPopup"; }
    }
}
