using System.Collections.Generic;

/// <summary>
/// The shape of the campaign, counted from the level files that ship: maps are numbered while a
/// map has level 0 of quest 0, quests while a quest has level 0, and puzzles while the file exists.
/// A map's roadblock puzzles are its quest -1; the roadblock stands after the map's last quest.
/// </summary>
public static class MapConstants
{
    private static int _mapAmount = -1;
    private static readonly Dictionary<int, int> _questAmounts = new Dictionary<int, int>();
    private static readonly Dictionary<long, int> _puzzleAmounts = new Dictionary<long, int>();
    private static readonly Dictionary<long, bool> _tutorialQuests = new Dictionary<long, bool>();

    public static int MapAmount()
    {
        if (_mapAmount < 0)
        {
            _mapAmount = 0;
            while (GridLoader.LevelExists(_mapAmount, 0, 0))
                _mapAmount++;
        }
        return _mapAmount;
    }

    public static int QuestAmount(int map)
    {
        int amount;
        if (!_questAmounts.TryGetValue(map, out amount))
        {
            amount = 0;
            while (GridLoader.LevelExists(map, amount, 0))
                amount++;
            _questAmounts[map] = amount;
        }
        return amount;
    }

    /// <summary>
    /// Puzzles in a quest; quest -1 gives the map's roadblock puzzles.
    /// </summary>
    public static int PuzzleAmount(int map, int quest)
    {
        long key = Key(map, quest);
        int amount;
        if (!_puzzleAmounts.TryGetValue(key, out amount))
        {
            amount = 0;
            while (GridLoader.LevelExists(map, quest, amount))
                amount++;
            _puzzleAmounts[key] = amount;
        }
        return amount;
    }

    /// <summary>
    /// Quests counted across the maps from 0: quest 1 of map 1 after a map of 4 quests gives 5.
    /// </summary>
    public static int GlobalQuestNumber(int map, int quest)
    {
        int number = quest;
        for (int m = 0; m < map; m++)
            number += QuestAmount(m);
        return number;
    }

    /// <summary>
    /// Puzzles counted from 0 in play order: each map's quests, then its roadblock (quest -1).
    /// </summary>
    public static int GlobalPuzzleNumber(int map, int quest, int level)
    {
        int number = level;
        for (int m = 0; m < map; m++)
            number += MapPuzzles(m) + PuzzleAmount(m, -1);
        int quests = quest < 0 ? QuestAmount(map) : quest;
        for (int q = 0; q < quests; q++)
            number += PuzzleAmount(map, q);
        return number;
    }

    /// <summary>
    /// The last puzzle of the last quest of the last map.
    /// </summary>
    public static LevelData MaximumLevel
    {
        get
        {
            int map = MapAmount() - 1;
            int quest = QuestAmount(map) - 1;
            return new LevelData(map, quest, PuzzleAmount(map, quest) - 1, string.Empty);
        }
    }

    /// <summary>
    /// The width of the level's board.
    /// </summary>
    public static int GridSize(LevelData data)
    {
        PuzzleData puzzle = GridLoader.PeekLevel(data.map, data.quest, data.level);
        return puzzle != null ? puzzle.gridSize.x : 0;
    }

    /// <summary>
    /// True when a level of the quest teaches something (its isTutorial is set); such a quest is
    /// played in order.
    /// </summary>
    public static bool IsQuestTutorial(LevelData data)
    {
        long key = Key(data.map, data.quest);
        bool tutorial;
        if (!_tutorialQuests.TryGetValue(key, out tutorial))
        {
            tutorial = false;
            for (int l = 0; l < PuzzleAmount(data.map, data.quest) && !tutorial; l++)
            {
                PuzzleData puzzle = GridLoader.PeekLevel(data.map, data.quest, l);
                tutorial = puzzle != null && !string.IsNullOrEmpty(puzzle.isTutorial);
            }
            _tutorialQuests[key] = tutorial;
        }
        return tutorial;
    }

    private static int MapPuzzles(int map)
    {
        int amount = 0;
        for (int q = 0; q < QuestAmount(map); q++)
            amount += PuzzleAmount(map, q);
        return amount;
    }

    private static long Key(int map, int quest)
    {
        return ((long)map << 32) | (uint)quest;
    }
}
