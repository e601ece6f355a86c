/*
 * Popup descriptor for a won roadblock that holds the action to run when the player continues.
 */
using UnityEngine;
using System;

public class RoadblockWinPopup : UserInterface.System.Popup
{
    Action _callback;

    public RoadblockWinPopup(Action callback)
    {
        _callback = callback;
    }

    protected override string UiToLoad { get { return "RoadblockWinPopup"; } }

    public void CallCallback()
    {
        // Without an action it logs an error and loads the map state, so a state change still
        // happens.
        if(_callback == null)
        {
            Debug.LogError("No callback specified for roadblock win popup - returning to map as contingency");
            UserInterface.System.StateMachine.LoadNewState(new UserInterface.MapState(false));
        }
        else
            _callback();
    }
}
