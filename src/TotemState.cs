using UserInterface;
using UserInterface.System;

/// <summary>
/// Screen state for the totem slot machine ("Totem" scene, "TotemUi", which holds the machine and
/// its lever). Leaving returns to the map.
/// </summary>
public class TotemState : UiState
{
    public override string SceneToLoad
    {
        get { return "Totem"; }
    }

    protected override string UiToLoad
    {
        get { return "TotemUi"; }
    }

    /// <summary>
    /// The back key works as the back button, which is ignored while the machine spins.
    /// </summary>
    public override void Escape()
    {
        base.Escape();

        TotemControl control = GetControl<TotemControl>();
        if (control != null)
        {
            control.BackToMap();
        }
    }

    public void ExitTotem()
    {
        StateMachine.LoadNewState(new MapState(false));
    }
}
