// Stand-in for the Facebook Unity SDK's AccessToken: nobody is signed in, so there is never a current token.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>A signed-in user's token; CurrentAccessToken is always null here.</summary>
    public class AccessToken
    {
        private AccessToken()
        {
        }

        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }

        public string TokenString { get; }

        public DateTime ExpirationTime { get; }

        public string UserId { get; }

        public IEnumerable<string> Permissions { get; }
    }
}
