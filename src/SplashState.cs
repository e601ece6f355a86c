using UserInterface.System;

/// <summary>
/// The landing screen, reached after the download screen and from the menus. A popup given to the
/// constructor opens once the screen is up, under the update popup when the build is out of date; the
/// back key asks to quit the app.
/// </summary>
public class SplashState : UiState
{
    private readonly Popup _shownAfterLoad;

    public SplashState()
    {
    }

    public SplashState(Popup shownAfterLoad)
    {
        _shownAfterLoad = shownAfterLoad;
    }

    public override string SceneToLoad
    {
        get { return "Splash"; }
    }

    protected override string UiToLoad
    {
        get { return "SplashUi"; }
    }

    public override void BeginState()
    {
        base.BeginState();

        if (_shownAfterLoad != null)
        {
            PopupMachine.Spawn(_shownAfterLoad);
        }

        // A build older than the config's BinaryVersion is held on the update popup.
        OldVersionPopup.VersionCheck();
    }

    public override void Escape()
    {
        base.Escape();

        PopupMachine.Spawn(new AppExitConfirmationPopup());
    }
}
