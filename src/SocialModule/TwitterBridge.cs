/*
 * Implements IAuthenticate for Twitter by refusing every call: Init, Login and Logout each throw
 * NotSupportedException, and nothing here sets the properties, so they keep their defaults of
 * false and null.
 */
using System;


namespace SocialModule
{
    public class TwitterBridge : IAuthenticate
    {
        public bool Initialised { get; private set; }
        public bool IsLoggedIn { get; private set; }
        public string UserId { get; private set; }
        public ISocialUser User { get; private set; }
        public void Init(Action<Result> callback)
        {
            throw new NotSupportedException("Twitter is not supported");
        }

        public void Login(Action<Result, ISocialUser> callback)
        {
            throw new NotSupportedException("Twitter is not supported");
        }

        public void Logout()
        {
            throw new NotSupportedException("Twitter is not supported");
        }
    }
}
