/*
 * Holds a fixed set of five mock achievements. MockGameService.Init indexes these same objects by
 * id and ShowAchievements lists them, so progress reported through the service shows up in the
 * window.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class MockAchievementList : MonoBehaviour 
{
    public static List<MockAchievement> achievements = new List<MockAchievement>
    {
        new MockAchievement("adventurer", "Adventurer"),
        new MockAchievement("collector", "Collector"),
        new MockAchievement("explorer", "Explorer"),
        new MockAchievement("bully", "Bully"),
        new MockAchievement("quickThinking", "Quick Thinking")
    };
}
