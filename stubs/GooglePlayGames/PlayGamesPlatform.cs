// Stand-in for the Google Play Games plugin's PlayGamesPlatform: a social platform on which nobody ever signs in.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// Google Play Games as Unity's social platform. Activate makes it Social.Active; its local
    /// user never authenticates (Authenticate answers false), and every achievement report
    /// answers false, as no game service runs on this host.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance;

        private readonly ILocalUser _localUser = new SignedOutUser();

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform()); }
        }

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        public static void Activate()
        {
            Social.Active = Instance;
        }

        public void SignOut()
        {
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void ShowAchievementsUI()
        {
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(new IAchievement[0]);
        }

        /// <summary>The player, never signed in: no id, no name, no picture.</summary>
        private sealed class SignedOutUser : ILocalUser
        {
            public string userName
            {
                get { return string.Empty; }
            }

            public string id
            {
                get { return string.Empty; }
            }

            public Texture2D image
            {
                get { return null; }
            }

            public bool authenticated
            {
                get { return false; }
            }

            public void Authenticate(Action<bool> callback)
            {
                callback?.Invoke(false);
            }
        }
    }
}
