using UnityEngine;

/// <summary>
/// Reads level files: campaign levels from Resources/Levels/level_{map}_{quest}_{level} (quest -1
/// for a roadblock's puzzles), quickplay levels from the asset bundles as
/// level_F_{pack number}_{level}, the pack number being the sub-pack product's own.
/// </summary>
public static class GridLoader
{
    private const string _LEVEL_PATH = "Levels/level_{0}_{1}_{2}";
    private const string _QUICKPLAY_ASSET = "level_F_{0}_{1}";

    /// <summary>
    /// The global puzzle number of the campaign level last loaded, or the level index of the last
    /// quickplay level.
    /// </summary>
    public static int levelLoaded;

    public static string LevelPath(int map, int quest, int level)
    {
        return string.Format(_LEVEL_PATH, map, quest, level);
    }

    /// <summary>
    /// True when a campaign level file exists, without reading it.
    /// </summary>
    public static bool LevelExists(int map, int quest, int level)
    {
        return Resources.Load<TextAsset>(LevelPath(map, quest, level)) != null;
    }

    /// <summary>
    /// The level, or null when its file is missing.
    /// </summary>
    public static PuzzleData LoadLevel(LevelData data)
    {
        TextAsset asset = data.isFreeplay
            ? ParseModule.AssetLibrary.Load<TextAsset>(string.Format(_QUICKPLAY_ASSET, QuickplayMediator.GetPackIndex(data.map, data.quest), data.level))
            : Resources.Load<TextAsset>(LevelPath(data.map, data.quest, data.level));
        if (asset == null)
        {
            Debug.LogError(string.Format("GridLoader - No level file for {0} {1} {2}", data.map, data.quest, data.level));
            return null;
        }

        levelLoaded = data.isFreeplay ? data.level : MapConstants.GlobalPuzzleNumber(data.map, data.quest, data.level);
        return FileIO.Deserialize<PuzzleData>(asset.bytes, true);
    }

    /// <summary>
    /// Reads a campaign level without recording it as loaded.
    /// </summary>
    public static PuzzleData PeekLevel(int map, int quest, int level)
    {
        TextAsset asset = Resources.Load<TextAsset>(LevelPath(map, quest, level));
        return asset != null ? FileIO.Deserialize<PuzzleData>(asset.bytes, true) : null;
    }
}
