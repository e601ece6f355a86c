/*
 * Adapts Unity's Social API for IGameService, with GameCircleSocial as the active platform. Init
 * sets up Achievements and installs GameCircleSocial.Instance as Social.Active, which is exactly
 * what Initialised checks. Login state, id and profile come from Social.localUser.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

namespace SocialModule
{
	internal class GameCircleBridge : IGameService, IAuthenticate
	{
        ISocialUser _user;

        public bool Initialised { get { return Social.Active == GameCircleSocial.Instance; }}
        public bool IsLoggedIn { get { return Social.localUser.authenticated; }}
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
            Achievements.Init();
            Social.Active = GameCircleSocial.Instance;
            if (callback != null) callback.Invoke(new Result());
        }
			
		public void Login (Action<Result, ISocialUser> callback)
		{
			Social.localUser.Authenticate ((bool signedIn) => {
                // Unlike the other two bridges, this one does not clear _user here. The callback
                // therefore receives any profile cached by an earlier read of User.
                if (callback != null) callback.Invoke (new Result (signedIn ? string.Empty : "Couldn't Sign in"), User);
			});
		}

		public void Logout ()
		{
            Debug.Log("GameCircleBridge - Logout is not currently supported.");
		}

        public void ShowAchievements()
        {
            Social.ShowAchievementsUI();
        }

        public void ReportProgress(string id, double progress)
        {
            Achievements.UpdateAchievement(id, progress);
        }
	}
}
