using UserInterface.System;

/// <summary>
/// The quickplay menu: the list of quickplay packs. The back key returns to the landing screen.
/// </summary>
public class QuickplayState : UiState
{
    public override string SceneToLoad
    {
        get { return "Quickplay"; }
    }

    protected override string UiToLoad
    {
        get { return "QuickplayUi"; }
    }

    public override void Escape()
    {
        base.Escape();

        StateMachine.LoadNewState(new SplashState());
    }
}
