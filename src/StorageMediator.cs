using ParseModule;

/// <summary>
/// Reads the player's campaign progress, scores and stars from the local game state.
/// </summary>
public static class StorageMediator
{
    /// <summary>
    /// The last level the stored scores reach: the last level of the furthest quest played, or
    /// map 0, quest 0, level -1 before any win.
    /// </summary>
    public static LevelData Progress
    {
        get { return GameStateController.RetrieveUserProgress(); }
    }

    /// <summary>
    /// The first level of the quest the player may play next. Once every level of the furthest
    /// quest has a score, that is the next quest; after a map's last quest it is the roadblock
    /// (quest equal to the quest count) until the map's roadblock is completed, then the next map.
    /// </summary>
    public static LevelData UnlockedProgress
    {
        get
        {
            LevelData progress = Progress;
            if (progress.level < 0 || !GameStateController.CompletedQuest(progress.map, progress.quest))
                return new LevelData(progress.map, progress.quest, 0, string.Empty);

            int nextQuest = progress.quest + 1;
            if (nextQuest < MapConstants.QuestAmount(progress.map))
                return new LevelData(progress.map, nextQuest, 0, string.Empty);

            if (GameStateController.GameState.RoadblocksCompleted > progress.map)
                return new LevelData(progress.map + 1, 0, 0, string.Empty);
            return new LevelData(progress.map, MapConstants.QuestAmount(progress.map), 0, string.Empty);
        }
    }

    /// <summary>
    /// Puzzles in a roadblock, counted from the current map's roadblock files.
    /// </summary>
    public static int LevelsPerRoadblock
    {
        get { return MapConstants.PuzzleAmount(Progress.map, -1); }
    }

    public static CompletionData GetScore(int map, int quest, int level)
    {
        LevelData data = new LevelData(map, quest, level, string.Empty);
        return new CompletionData(GameStateController.RetrieveUserScore(data), GameStateController.RetrieveUserStarCount(data));
    }

    public static int GetStars(LevelData data)
    {
        return GameStateController.RetrieveUserStarCount(data);
    }

    public static int GetStarsAvg(int map, int quest)
    {
        return GameStateController.RetrieveUserAverageStarCount(map, quest);
    }

    public static float GetScoresAvg(int map, int quest)
    {
        return GameStateController.RetrieveUserAverageScore(map, quest);
    }
}
