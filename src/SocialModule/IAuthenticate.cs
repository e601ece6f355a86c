/*
 * Gives the common sign-in contract. Init and Login report a Result through callbacks, and Login
 * also hands back the ISocialUser, while Logout reports nothing.
 */
using System;

namespace SocialModule
{
    public interface IAuthenticate
    {
        bool Initialised
        {
            get;
        }

        bool IsLoggedIn
        {
            get;
        }

        string UserId
        {
            get;
        }

        ISocialUser User
        {
            get;
        }

        void Init(Action<Result> callback);

        void Login(Action<Result, ISocialUser> callback);

        void Logout();
    }
}
