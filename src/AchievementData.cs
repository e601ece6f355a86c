/*
 * Holds an achievement's name, two ids and progress state behind the IAchievement interface.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

public class AchievementData : IAchievement
{
    public string id { get; set; }
    public string googleId { get; set; }
    public string defaultId { get; set; }
    public string name;

    public double percentCompleted { get; set; }
    public bool completed { get; private set; }
    public bool hidden { get; private set; }
    public DateTime lastReportedDate { get; private set; }

    /// <summary>
    /// Starts at zero progress, not completed and not hidden; id is left unassigned and
    /// lastReportedDate keeps its default.
    /// </summary>
    public AchievementData(string name, string googleId, string defaultId)
    {
        this.googleId = googleId;
        this.defaultId = defaultId;
        percentCompleted = 0;
        completed = false;
        hidden = false;
        this.name = name;
    }

    // Have to stay implemented to comply with interface.
    public void ReportProgress(Action<bool> callback)
    {
        // Only logs an error; the callback is never invoked.
        Debug.LogError("Ohhh no you didn't");
    }
}
