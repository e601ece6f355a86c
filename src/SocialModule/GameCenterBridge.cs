/*
 * Adapts Unity's Social API for IGameService. Login state and ids are read live from
 * Social.localUser, and Init always reports success. Login authenticates, sets up Achievements
 * after a successful sign-in, and returns the user built by the User property.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

namespace SocialModule
{
    internal class GameCenterBridge : IGameService, IAuthenticate
    {
        ISocialUser _user;

        public bool Initialised { get { return true; } }
        public bool IsLoggedIn { get { return Social.localUser.authenticated; } }
        public string UserId { get { return Social.localUser.id; } }
        /// <summary>
        /// Built lazily from Social.localUser and cached in _user until the next Login clears it.
        /// </summary>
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
            callback.Invoke(new Result());
        }

        public void Login(Action<Result, ISocialUser> callback)
        {
            Social.localUser.Authenticate((bool signedIn) =>
            {
                // Skipped when Achievements already reports being initialised, so repeated logins
                // do not run it again.
                if (signedIn && !Achievements.Initialised)
                {
                    Achievements.Init();
                }
                // The cached user is dropped, so the caller gets the profile of this sign-in.
                _user = null;
                // An empty error string marks success. A failed sign-in still passes the User
                // built from the current local user.
                if (callback != null) callback.Invoke(new Result(signedIn ? string.Empty : "Couldn't Sign in"), User);
            });
        }

        public void Logout()
        {
            Debug.Log("GameCenterBridge - Logout is not currently supported.");
        }

        public void ShowAchievements()
        {
            Social.ShowAchievementsUI();
        }

        public void ReportProgress(string id, double progress)
        {
            Debug.Log( "Attempting to report progress for achievement: " + id + " with the amount " + progress);
            Achievements.UpdateAchievement(id, progress);
        }
    }
}
