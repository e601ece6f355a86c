/*
 * Shows a temporary on-screen message for a mock achievement update. UnlockPopup creates a
 * GameObject carrying this component, and Init stores the values and schedules KillMe to destroy
 * the object after 2.5 seconds. Until then, OnGUI draws the message on every GUI pass.
 */
using UnityEngine;

public class MockAchievementPopup : MonoBehaviour 
{
    string _name;
    double _progress;

	public static void UnlockPopup(string name, double progress)
    {
        GameObject achievementPopupGO = new GameObject("Achievement Popup");
        MockAchievementPopup AchievementPopup = achievementPopupGO.AddComponent<MockAchievementPopup>();
        AchievementPopup.Init(name, progress);
    }

    public void Init(string name, double progress)
    {
        Invoke("KillMe", 2.5f);
        _name = name;
        _progress = progress;
    }

    void KillMe()
    {
        Destroy(gameObject);
    }

    void OnGUI()
    {        
        // On a 1000-pixel-high screen, the bar is 75 pixels high at y 885 and inset 40 from each
        // side. Progress of 100 or more reads as Unlocked.
        int buffer = Mathf.RoundToInt( Screen.height * 0.04f );
        string text = _progress < 100 
            ? string.Format( "Updated \"{0}\" with progress {1}", _name, _progress )
            : string.Format( "Unlocked \"{0}\"", _name );
        GUI.Button( new Rect( buffer, Screen.height - buffer - Screen.height * 0.075f, Screen.width - 2 * buffer, Screen.height * 0.075f ), text );
    }
}
