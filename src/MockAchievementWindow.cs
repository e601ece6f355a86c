/*
 * Draws an IMGUI list of mock achievements followed by a Close button. ShowAchievements creates a
 * GameObject carrying this component unless the static windowOpen flag is set, and Init stores the
 * list and sets the flag. OnGUI redraws the list on every pass. Clicking Close starts a coroutine
 * that waits for the end of the frame, clears the flag and destroys the object, so destruction
 * happens outside the OnGUI call that saw the click. OnDestroy clears the flag as well, so a
 * window destroyed by any means lets a new one open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SocialModule;

public class MockAchievementWindow : MonoBehaviour 
{
    List<MockAchievement> _achievements;

    /// <summary>
    /// Static so only one window can be open at a time; reset when the window is destroyed.
    /// </summary>
    static bool windowOpen = false;

	public static void ShowAchievements(List<MockAchievement> achievements)
    {
        if (windowOpen) return;
        GameObject achievementWindowGO = new GameObject("Achievements");
        MockAchievementWindow AchievementWindow = achievementWindowGO.AddComponent<MockAchievementWindow>();
        AchievementWindow.Init(achievements);
    }

    public void Init(List<MockAchievement> achievements)
    {
        _achievements = achievements;
        MockAchievementWindow.windowOpen = true;
    }
    
    void KillMe()
    {
        StartCoroutine(DoItDoItNow());
    }

    IEnumerator DoItDoItNow()
    {
        yield return new WaitForEndOfFrame();
        windowOpen = false;
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        windowOpen = false;
    }

    void OnGUI()
    {
        // Each row, plus one for Close, takes 8% of screen height, capped at 80% overall. With
        // five entries on a 1000-pixel screen the height is 480 and each button 80; with twelve
        // entries it is 800 and each button about 61.5.
        float height = Mathf.Min( (Screen.height * 0.08f * (_achievements.Count + 1)), (Screen.height * 0.8f));
        Rect window = new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, height);

        float padding = Screen.width * 0.01f;
        Rect paddedWindow = new Rect(window.x - padding, window.y - padding, window.width + 2 * padding, window.height + 2 * padding);
        GUI.Box(paddedWindow, string.Empty);

        for (int i = 0; i <= _achievements.Count; i++)
        {
            float buttonHeight = Mathf.Min( (window.height / (_achievements.Count + 1)), (Screen.height * 0.08f) );
            float yPos = (window.y + i * buttonHeight);

            if( i < _achievements.Count)
            {
                string name = string.Format("{0}    Progress: {1}", _achievements[i].name, _achievements[i].percentCompleted);
                GUI.Button(new Rect(window.x, yPos, window.width, buttonHeight - padding), name);
            }
            else
            {
                if( GUI.Button(new Rect(window.x, yPos, window.width, buttonHeight - padding), "Close"))
                {
                    KillMe();
                }
            }
        }
    }
}
