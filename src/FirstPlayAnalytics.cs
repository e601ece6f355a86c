using UnityEngine;

/// <summary>
/// Tells whether this run is the player's first, so the first-play analytics events follow one
/// new player through their first session only.
/// </summary>
public static class FirstPlayAnalytics
{
    private const string _PLAYED_KEY = "FirstPlayRecorded";

    /// <summary>
    /// Totem spins already reported during the first play.
    /// </summary>
    public static int totemSpins = 0;

    private static int _isFirstPlay = -1;

    /// <summary>
    /// Decided on the first call of a run: true when no earlier run was recorded, which this call
    /// then records for the next run.
    /// </summary>
    public static bool IsFirstPlay()
    {
        if (_isFirstPlay == -1)
        {
            _isFirstPlay = PlayerPrefs.HasKey(_PLAYED_KEY) ? 0 : 1;
            PlayerPrefs.SetInt(_PLAYED_KEY, 1);
        }
        return _isFirstPlay == 1;
    }
}
