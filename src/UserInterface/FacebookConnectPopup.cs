using Facebook.Unity;
using I2.Loc;
using ParseModule;
using SocialModule;
using System;
using System.Globalization;
using UnityEngine;
using UserInterface.System;

namespace UserInterface
{
    /// <summary>
    /// Popup for the starting social connect prompt.
    /// </summary>
    public class FacebookConnectPopup : Popup
    {
        #region Private Members

        private Action _onConnected;
        
        #endregion Private Members

        #region Constructor

        public FacebookConnectPopup(Action callback = null)
        {
            _onConnected = callback;
            // With no callback, only MapState gets a default that reloads the map. From any other
            // state _onConnected stays null and is passed on as null to the follow-up popups.
            if (_onConnected == null)
            {
                var state = StateMachine.State;
                if (state is MapState)
                {
                    _onConnected = () =>
                    {
                        StateMachine.LoadNewState(new MapState());
                    };
                }
            }
        }

        #endregion Constructor

        /// <inheritdoc />
        protected override string UiToLoad
        {
            get { return "FacebookConnectPopup"; }
        }

        /// <summary>
        /// Called when Social button is pressed.
        /// </summary>
        public void Connect()
        {
            // When the server is unreachable, no login is attempted and the failure popup is shown
            // directly.
            if (Reachability.IsServerReachable)
            {
                SocialConduit.Login(ConnectionComplete);
            }
            else
            {
                Failure();
            }
        }

        private void ConnectionComplete(Result result, ISocialUser user)
        {
            // A successful result is not enough: a null user or a service reporting logged out
            // also counts as failure.
            if (result.Succeeded == false || user == null || SocialNetwork.Service.IsLoggedIn == false)
            {
                Failure();
                return;
            }

            // Calculate age
            int age = -1;
            // Age stays -1 when no birthday with a year is known (Facebook gives MM/DD/YYYY, MM/DD
            // or YYYY). It is a difference of years only, so someone born in December and checked
            // the next January counts as 1.
            DateTime birthday;
            if (DateTime.TryParseExact(SocialNetwork.Service.Birthday, new[] { "MM/dd/yyyy", "yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out birthday))
            {
                age = DateTime.Now.Year - birthday.Year;
            }
            LevelAnalytics.SetDemographicData(SocialNetwork.Service.Gender, age);

            // With no current access token, linking gets an empty token and DateTime.MinValue as
            // expiry.
            string accessToken = AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.TokenString : string.Empty;
            DateTime accessExpiration = AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.ExpirationTime : DateTime.MinValue;
            // Read before the server call, so the branches below compare against the ID from this
            // login.
            var currentUserId = SocialNetwork.Service.UserId;
            if (Reachability.IsServerReachable)
            {

                UserController.CheckFacebookId(user.Id, (linkedUserCount) =>
                {
                    // Branch order matters: the fresh-account pull and the conflict popup are
                    // reached only when the local user is not linked to Facebook.
                    if (linkedUserCount == 0) // Facebook user not associated with a server user.
                    {
                        if (UserController.IsLinkedWithFacebook())
                        {
                            // User will sign up a new account on the server and link Facebook to it.
                            if (Log.Validate(Log.Type.Server))
                                Debug.Log("FacebookConnect - Current user is already linked, and no user found with current Facebook. Create new user and link Facebook.");
                            // The new server account must exist before Facebook is linked to it.
                            // The splash reload runs only after both finish.
                            UserController.ReSignUp(() =>
                                    UserController.LinkFacebook(user.Id, accessToken, accessExpiration, () =>
                                    {
                                        StateMachine.LoadNewState(new SplashState(new GenericTextPopup(ScriptLocalization.Get("SPLASHFB_NewTitle"), ScriptLocalization.Get("SPLASHFB_New"), ScriptLocalization.Get("SPLASHFB_Continue"))));
                                    }));

                        }
                        else
                        {
                            // Current user has no link to Facebook, link current user to this Facebook account.
                            if (Log.Validate(Log.Type.Server))
                                Debug.Log("FacebookConnect - Link Facebook to current server user.");
                            UserController.LinkFacebook(user.Id, accessToken, accessExpiration, Success);
                        }
                    }
                    else if (UserController.IsLinkedWithFacebook() && currentUserId != UserController.LocalUser.SocialNetworkId) // Facebook user is associated with server user.
                    {
                        if (Log.Validate(Log.Type.Server))
                            Debug.Log("FacebookConnect - Current server user is already linked to a different Facebook, switch to server account linked to the current Facebook.");
                        // Server Account is already linked with another Facebook. Switch to the server account linked to the current Facebook.
                        UserController.SwitchFacebookUser(user.Id, accessToken, accessExpiration, () =>
                            StateMachine.LoadNewState(new SplashState(new GenericTextPopup(ScriptLocalization.Get("SPLASHFB_ExistingTitle"), ScriptLocalization.Get("SPLASHFB_Existing"), ScriptLocalization.Get("SPLASHFB_Continue"))))
                            );
                    }
                    else if (UserController.IsLinkedWithFacebook() && currentUserId == UserController.LocalUser.SocialNetworkId)
                    {
                        // Account Link is already done.
                        if (Log.Validate(Log.Type.Server))
                            Debug.Log("FacebookConnect - User already linked, check if needs updating from server.");
                        UserController.Load(true, Success);
                    }
                    else if (GameStateController.IsFreshAccount())
                    {
                        // Local account is empty, pull cloud data.
                        if (Log.Validate(Log.Type.Server))
                            Debug.Log("FacebookConnect - Local account is empty, pull cloud data.");
                        UserController.RetrieveFacebookAccount(user.Id, accessToken, accessExpiration, Success);
						
                    }
                    else //Local Account is Full and does not need Facebook Account, Switch to Server Account will be handled on Retrieve/Closing Connect Flow.
                    {
                        if (Log.Validate(Log.Type.Server))
                            Debug.Log("FacebookConnect -Local account has progress, show conflict popup.");
                        // If the control is not a FacebookConnectPopupControl, no conflict popup
                        // appears and the flow stops here.
                        var spawn = SpawnedControl as FacebookConnectPopupControl;
                        if (spawn == null)
                        {
                            return;
                        }

                        spawn.Close();
                        // _onConnected becomes the conflict popup's onClose, so the caller's
                        // continuation runs when that popup ends.
                        PopupMachine.Spawn(new ConflictPopup(ConflictPopup.Service.Facebook, user.Id, _onConnected));
                    }
                });
            }
            else
            {
                Failure();
            }

        }

        private void Success()
        {
            // Success and Failure both close this popup before spawning the next one. They do
            // nothing when the spawned control is of another type.
            var spawn = SpawnedControl as FacebookConnectPopupControl;
            if (spawn == null)
            {
                return;
            }

            spawn.Close();
            PopupMachine.Spawn(new FacebookSuccessPopup(_onConnected));

        }

        private void Failure()
        {
            var spawn = SpawnedControl as FacebookConnectPopupControl;
            if (spawn == null)
            {
                return;
            }

            spawn.Close();
            PopupMachine.Spawn(new FacebookFailurePopup(_onConnected));
        }
    }
}
