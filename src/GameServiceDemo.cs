/*
 * Drives GameService.Service from public methods and shows its state in three Text fields. Init
 * and Login refresh those fields through Callback, which also logs the Result; SignOut refreshes
 * them directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SocialModule;

public class GameServiceDemo : MonoBehaviour
{
    public Text initialised;
    public Text loggedIn;
    public Text UserId;

    public Text loadAchievements;

    public InputField achievementId;
    public InputField progression;

    void SetValues()
    {
        initialised.text = GameService.Service.Initialised.ToString();
        loggedIn.text = GameService.Service.IsLoggedIn.ToString();
        UserId.text = GameService.Service.UserId;
    }

    void Callback(Result result)
    {
        Debug.Log(String.Format("Result: success:{0} | error:{1} | payload:{2}", result.Succeeded, result.error, result.payload));
        SetValues();
    }

    public void Init()
    {
        GameService.Service.Init(Callback);
    }

    public void Login()
    {
        GameService.Service.Login((result, user) =>
        {
            Callback(result);
        });
    }

    public void ShowAchievements()
    {
        GameService.Service.ShowAchievements();
    }

    public void SignOut()
    {
        GameService.Service.Logout();
        SetValues();
    }

    public void UpdateAchievement()
    {
        // int.Parse accepts only whole numbers, so text such as 2.5 throws a FormatException. The
        // parsed value is widened to double for ReportProgress.
        double progress = int.Parse(progression.text);
        GameService.Service.ReportProgress(achievementId.text, progress);
    }
}
