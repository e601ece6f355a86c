/*
 * Loads the hint tutorial popup; ending it turns on the hint tutorial when the current state is a
 * GameState.
 */
using UserInterface.System;

public class TutorialHintPopup : Popup
{
    protected override string UiToLoad { get { return "TutorialHintPopup"; } }

    public override void End()
    {
        base.End();

        GameState state = StateMachine.State as GameState;
        if (state != null)
        {
            state.EnableHintTutorial();
        }
    }
}
