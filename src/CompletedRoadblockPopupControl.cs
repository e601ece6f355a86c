/*
 * Starts a chosen level on the map set through SetData.
 */
using UserInterface.System;

public class CompletedRoadblockPopupControl
    : AnimatedPopupControl 
{
    private LevelData _data;

    public void LoadLevel(int level)
    {
        // _data must be set first, because the new state reuses its map with the requested level.
        StateMachine.LoadNewState(new GameState(new LevelData(_data.map, -1, level, string.Empty)));
        Close();
    }

    public void SetData(LevelData data)
    {
        _data = data;
    }
}
