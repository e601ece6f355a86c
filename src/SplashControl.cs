using UserInterface.System;

/// <summary>
/// The landing screen's buttons: the adventure map, the quickplay packs and the bestiary.
/// </summary>
public class SplashControl : UiControl
{
    public void PlayAdventure()
    {
        StateMachine.LoadNewState(new UserInterface.MapState());
    }

    public void OpenQuickplay()
    {
        StateMachine.LoadNewState(new QuickplayState());
    }

    public void OpenBestiary()
    {
        StateMachine.LoadNewState(new BestiaryState(BestiaryState.FromState.Landing));
    }
}
