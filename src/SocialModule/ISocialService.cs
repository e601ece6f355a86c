/*
 * Adds a Friends array, and RetrieveFriends, which passes a Result and a friends array to its
 * callback.
 */
using System;

namespace SocialModule
{
    public interface ISocialService : IAuthenticate
    {
        ISocialUser[] Friends
        {
            get;
        }

        void RetrieveFriends(Action<Result, ISocialUser[]> callback);
    }
}
