using System;
using System.Collections.Generic;
using ParseModule;
using UnityEngine;

/// <summary>
/// How the adventure's levels divide into maps and quests, read from the level assets the asset
/// library holds ("level_{map}_{quest}_{level}"); quickplay levels ("level_F_...") are left out.
/// </summary>
public static class QuestBreakdown
{
    private const string _LEVEL_PREFIX = "level_";

    /// <summary>
    /// The number of levels in each quest of each map: Breakdown[map][quest]. Empty before
    /// Generate.
    /// </summary>
    public static List<List<int>> Breakdown { get; private set; } = new List<List<int>>();

    /// <summary>
    /// Rebuilds the breakdown from the asset catalogue. A quest counts its levels up to the highest
    /// level number found, so every map and quest up to the highest found is present.
    /// </summary>
    public static void Generate(Action callback)
    {
        if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
            Debug.Log("QuestBreakdown - Generate()");

        List<List<int>> breakdown = new List<List<int>>();
        foreach (string assetName in AssetLibrary.AssetCatalogue.Keys)
        {
            int map, quest, level;
            if (!TryParseLevel(assetName, out map, out quest, out level))
                continue;

            while (breakdown.Count <= map)
                breakdown.Add(new List<int>());
            while (breakdown[map].Count <= quest)
                breakdown[map].Add(0);
            breakdown[map][quest] = Mathf.Max(breakdown[map][quest], level + 1);
        }
        Breakdown = breakdown;

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Reads "level_2_3_4" as map 2, quest 3, level 4; any other name is not an adventure level.
    /// </summary>
    private static bool TryParseLevel(string assetName, out int map, out int quest, out int level)
    {
        map = quest = level = 0;
        if (!assetName.StartsWith(_LEVEL_PREFIX))
            return false;
        string[] parts = assetName.Substring(_LEVEL_PREFIX.Length).Split('_');
        return parts.Length == 3
            && int.TryParse(parts[0], out map)
            && int.TryParse(parts[1], out quest)
            && int.TryParse(parts[2], out level);
    }
}
