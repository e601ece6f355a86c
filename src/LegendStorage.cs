/*
 * Keeps the count of legend animals the player has seen in PlayerPrefs and raises SeenChangeEvent
 * with that count and the game's introduced-animal count whenever it is written or re-announced.
 */
using UnityEngine;
using ParseModule;

public static class LegendStorage
{
    const string _LEGEND_SEEN_PREF = "LegendAnimalsSeen";

    public delegate void LegendSeenChange(int amount, int introduced);

    public static event LegendSeenChange SeenChangeEvent;

    public static int Seen
    {
        get
        {
            return PlayerPrefs.GetInt(_LEGEND_SEEN_PREF, 0);
        }
        set
        {
            PlayerPrefs.SetInt(_LEGEND_SEEN_PREF, value);
            // Every write notifies listeners, so UpdateSeen fires the event even when the value
            // does not change.
            TriggerSeen(value);
        }
    }

    public static void TriggerSeen()
    {
        TriggerSeen(Seen);
    }

    public static void TriggerSeen(int amount)
    {
        if (SeenChangeEvent != null)
            SeenChangeEvent(amount, GameStateController.GameState.IntroducedAnimals);
    }

    /// <summary>
    /// A fresh install reads Seen as 0, so any introduced animal counts as unseen.
    /// </summary>
    public static bool IsSeenLower()
    {
        return Seen < GameStateController.GameState.IntroducedAnimals;
    }

    public static void UpdateSeen()
    {
        Seen = GameStateController.GameState.IntroducedAnimals;
    }
}
