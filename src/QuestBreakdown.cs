using System;
using UnityEngine;

/// <summary>
/// How the adventure's levels divide into maps and quests. MapConstants counts them from the level files that
/// ship, so there is nothing to prepare here before the download finishes.
/// </summary>
public static class QuestBreakdown
{
    public static void Generate(Action callback)
    {
        if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
            Debug.Log("QuestBreakdown - Generate()");

        if (callback != null)
            callback();
    }
}
