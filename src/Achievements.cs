using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// The player's achievement progress on the active game service, cached so unlock checks need no
/// request: loaded at sign-in, then kept up to date by each report the service accepts.
/// </summary>
public static class Achievements
{
    private const double _COMPLETE = 100.0;

    /// <summary>
    /// Percent completed by achievement id.
    /// </summary>
    private static readonly Dictionary<string, double> _progress = new Dictionary<string, double>();

    public static bool Initialised { get; private set; }

    /// <summary>
    /// Loads the signed-in player's achievements from the game service.
    /// </summary>
    public static void Init()
    {
        Social.LoadAchievements(loaded =>
        {
            _progress.Clear();
            if (loaded != null)
            {
                for (int i = 0; i < loaded.Length; i++)
                {
                    _progress[loaded[i].id] = loaded[i].completed ? _COMPLETE : loaded[i].percentCompleted;
                }
            }
            Initialised = true;
        });
    }

    /// <summary>
    /// Takes the achievements of the in-game test service.
    /// </summary>
    public static void InitialiseMockList()
    {
        _progress.Clear();
        for (int i = 0; i < MockAchievementList.achievements.Count; i++)
        {
            IAchievement achievement = MockAchievementList.achievements[i];
            _progress[achievement.id] = achievement.completed ? _COMPLETE : achievement.percentCompleted;
        }
        Initialised = true;
    }

    /// <summary>
    /// Reports progress, in percent, to the game service; the cache follows once the service
    /// accepts it.
    /// </summary>
    public static void UpdateAchievement(string id, double progress)
    {
        Social.ReportProgress(id, progress, success =>
        {
            if (!success)
            {
                Debug.LogWarning("Achievements : Report for " + id + " was not accepted.");
                return;
            }
            double current;
            if (!_progress.TryGetValue(id, out current) || progress > current)
            {
                _progress[id] = progress;
            }
        });
    }

    /// <summary>
    /// True when the achievement is complete; false when it is not or is not known.
    /// </summary>
    public static bool GetAchievementStatus(string id)
    {
        double progress;
        return _progress.TryGetValue(id, out progress) && progress >= _COMPLETE;
    }
}
