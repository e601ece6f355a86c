using System;
using UserInterface.System;

/// <summary>
/// Screen state for the intro story ("Story" scene, "StoryUi"). When the story ends, its exit
/// popup calls CallCallback, which carries on to wherever the opener asked.
/// </summary>
public class StoryState : UiState
{
    private Action _callback;

    public StoryState(Action callback)
    {
        _callback = callback;
    }

    public override string SceneToLoad
    {
        get { return "Story"; }
    }

    protected override string UiToLoad
    {
        get { return "StoryUi"; }
    }

    /// <summary>
    /// The back key works as a tap on the skip prompt.
    /// </summary>
    public override void Escape()
    {
        base.Escape();

        StoryControl control = GetControl<StoryControl>();
        if (control != null)
        {
            control.Skip();
        }
    }

    public void CallCallback()
    {
        if (_callback != null)
        {
            _callback();
        }
    }
}
