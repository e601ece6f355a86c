using ParseModule;
using UserInterface;
using UserInterface.System;

/// <summary>
/// Where the game goes when a level ends or is left.
/// </summary>
public static class LevelEndNavigation
{
    /// <summary>
    /// Back to the map. Going on after a win (exit false) opens the quest-complete popup when the
    /// quest is done, else the quest popup on its next unplayed level; leaving (exit true) reopens
    /// the level's quest popup. A roadblock puzzle returns to the plain map, a quickplay level to
    /// its pack.
    /// </summary>
    public static void MapReturn(LevelData data, bool exit)
    {
        if (data.isFreeplay)
        {
            QuickplayExit(data);
            return;
        }
        if (data.quest < 0)
        {
            StateMachine.LoadNewState(new MapState(false));
            return;
        }
        if (exit)
        {
            StateMachine.LoadNewState(new MapState(data, false));
            return;
        }
        if (GameStateController.CompletedQuest(data.map, data.quest))
            StateMachine.LoadNewState(new MapState(data, true));
        else
            StateMachine.LoadNewState(new MapState(GameStateController.NextIncompleteLevel(data), false));
    }

    /// <summary>
    /// Back to the quickplay pack, on the page holding the level.
    /// </summary>
    public static void QuickplayExit(LevelData data)
    {
        StateMachine.LoadNewState(new QuickplayPackState(data));
    }
}
