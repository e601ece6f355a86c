/*
 * Minimal IAchievement for the mock service. Progress lives in percentCompleted, which
 * MockGameService.ReportProgress changes directly; this class's own ReportProgress only logs an
 * error and never invokes its callback.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class MockAchievement : IAchievement
{
    public MockAchievement(string id, string name) 
    {
        this.id = id;
        percentCompleted = 0.0;
        completed = false;
        hidden = false;
        this.name = name;
    }

    public string name;
    public string id { get; set; }
    public double percentCompleted { get; set; }
    public bool completed { get; private set; }
    public bool hidden { get; private set; }
    public DateTime lastReportedDate { get; private set; }
    public void ReportProgress(Action<bool> callback)
    {
        Debug.LogError("Ohhh no you didn't");
    }
}
