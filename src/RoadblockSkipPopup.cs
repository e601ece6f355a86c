/*
 * Popup descriptor for skipping a roadblock that stores an action for its control to run.
 */
using System;

public class RoadblockSkipPopup : UserInterface.System.Popup
{
    Action _callback;

    public RoadblockSkipPopup(Action callback)
    {
        _callback = callback;
    }

    protected override string UiToLoad { get { return "RoadblockSkipPopup"; } }

    /// <summary>
    /// A null action is skipped silently.
    /// </summary>
    public void CallCallback()
    {
        if (_callback != null)
            _callback();
    }
}
