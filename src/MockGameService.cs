/*
 * Implements IGameService with no platform behind it. Init copies the shared MockAchievementList
 * entries into a dictionary keyed by id, and Login creates a user with a random numeric id.
 * ReportProgress adds to an achievement's percentage and shows a popup; ShowAchievements opens the
 * mock window on the same objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using SocialModule;

public class MockGameService : IGameService, IAuthenticate
{
    Dictionary<string, MockAchievement> _achievements = new Dictionary<string, MockAchievement> ();

    public bool Initialised { get; private set; }
    public bool IsLoggedIn { get; private set; }
    public string UserId { get; private set; }
    public ISocialUser User { get; private set; }

    public void Init(Action<Result> callback)
    {
        Initialised = true;
         // A second Init on the same instance throws, because Dictionary.Add rejects an id that is
         // already present.
         for( int i = 0; i < MockAchievementList.achievements.Count; i++)
         {
             _achievements.Add(MockAchievementList.achievements[i].id, MockAchievementList.achievements[i]);
         }

        Achievements.InitialiseMockList();
         
        callback(new Result());
    }

    public void Login(Action<Result, ISocialUser> callback)
    {
        // The Texture2D cast selects SocialUser's avatar constructor; a bare null would match both
        // constructors.
        User = new SocialModule.SocialUser( GetUserId(), "Jemimah Hooktooth", (Texture2D)null );
        UserId = User.Id;
        IsLoggedIn = true;
        callback( new Result(), User );
    }

    string GetUserId()
    {
        string userId = string.Empty;
        // Random.Range with int arguments excludes the maximum, so the id has 8 to 14 digits, each
        // from 0 to 9.
        int length = UnityEngine.Random.Range(8, 15);
        for( int i = 0; i < length; i++ )
        {
            userId += UnityEngine.Random.Range( 0, 10 );
        }
        return userId;
    }

    public void Logout()
    {
        IsLoggedIn = false;
        User = null;
        UserId = string.Empty;
    }

    public void ShowAchievements()
    {
        MockAchievementWindow.ShowAchievements(MockAchievementList.achievements);
    }

    public void ReportProgress(string id, double progress)
    {
        bool hasAchievement = _achievements.ContainsKey(id);
        // Unknown ids are ignored and show no popup.
        if (!hasAchievement)
        {
            return;
        }
        // Progress accumulates and is clamped to the range 0 to 100. For example, 95 plus 20
        // stores 100 and the popup reads Unlocked.
        double fractionalProgress = Mathf.Clamp( (float)(_achievements[id].percentCompleted + progress), 0, 100 );
        _achievements[id].percentCompleted = fractionalProgress;
        MockAchievementPopup.UnlockPopup(_achievements[id].name, fractionalProgress);
    }
}
