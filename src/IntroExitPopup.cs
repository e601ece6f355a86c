using System;
using UserInterface.System;

/// <summary>
/// Shown when the intro story ends; closing it runs the action that carries on into the game.
/// </summary>
public class IntroExitPopup : Popup
{
    private Action _onExit;

    public IntroExitPopup(Action onExit)
    {
        _onExit = onExit;
    }

    protected override string UiToLoad
    {
        get { return "IntroExitPopup"; }
    }

    /// <summary>
    /// The action runs once, after the popup's UI is removed.
    /// </summary>
    public override void End()
    {
        base.End();

        Action onExit = _onExit;
        _onExit = null;
        if (onExit != null)
        {
            onExit();
        }
    }
}
