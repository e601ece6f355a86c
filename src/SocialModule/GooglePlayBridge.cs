/*
 * Adapts the Google Play Games plugin for IGameService. Init activates PlayGamesPlatform, and
 * Initialised holds only while that platform is Social.Active. Login authenticates through
 * Social.localUser and sets up Achievements after every successful sign-in. ReportProgress chooses
 * between a full unlock and a step increment based on the amount.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

namespace SocialModule
{
    internal class GooglePlayBridge : IGameService, IAuthenticate
    {
        ISocialUser _user;

        public bool Initialised { get { return Social.Active == PlayGamesPlatform.Instance; } }
        public bool IsLoggedIn { get { return Social.localUser.authenticated; } }
        public string UserId { get { return Social.localUser.id; } }
        public ISocialUser User
        {
            get
            {
                if (_user == null)
                {
                    _user = new SocialUser(UserId, Social.localUser.userName, Social.localUser.image);
                }
                return _user;
            }
        }

        public void Init(Action<Result> callback)
        {
            PlayGamesPlatform.Activate();
            // Init reports failure with a non-empty error if activation did not make
            // PlayGamesPlatform the active platform.
            string error = Initialised ? string.Empty : "Error occured";
            if (callback != null) callback.Invoke(new Result(error));
        }

        public void Login(Action<Result, ISocialUser> callback)
        {
            Social.localUser.Authenticate((bool signedIn) =>
            {
                if (signedIn)
                {
                    Achievements.Init();
                }
                // Clearing the cached user makes User rebuild from the newly signed-in local user.
                _user = null;
                if (callback != null) callback.Invoke(new Result(signedIn ? string.Empty : "Couldn't Sign in", string.Empty), User);
            });
        }

        public void Logout()
        {
            _user = null;
            PlayGamesPlatform.Instance.SignOut();
        }

        public void ShowAchievements()
        {
            Social.ShowAchievementsUI();
        }

        public void ReportProgress(string id, double progress)
        {
            // Exactly 100 is a full unlock. Otherwise 20 increments by 20, and 5.9 increments by 5
            // because the cast truncates. Any amount below 1, including 0.2, zero or a negative
            // value, increments by 1. Increment results are ignored.
            if (progress == 100)
            {
                Achievements.UpdateAchievement(id, progress);
            }
            else if (progress >= 1)
            {
                int progressAmount = (int)progress;
                PlayGamesPlatform.Instance.IncrementAchievement(id, progressAmount, (success) => {});
            }
            else
            {
                int progressAmount = 1;
                PlayGamesPlatform.Instance.IncrementAchievement(id, progressAmount, (success) => { });
            }
        }
    }
}
