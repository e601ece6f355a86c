/*
 * UI state for the "AppleWatch" scene. It stores the model list and starting index from its
 * constructor and, after the base BeginState setup, passes them to WatchControl.Init.
 */
using System.Collections.Generic;
using UnityEngine;
using UserInterface.System;

public class WatchState : UiState
{
    private List<WatchModelData> _models;
    private int _index;

    public override string SceneToLoad { get { return "AppleWatch"; } }

    protected override string UiToLoad { get { return "WatchUi"; } }

    public WatchState(List<WatchModelData> models, int startingIndex)
    {
        _models = models;

        _index = startingIndex;
    }

    public override void BeginState()
    {
        base.BeginState();

        GetControl<WatchControl>().Init(_models, _index);
    }
}
