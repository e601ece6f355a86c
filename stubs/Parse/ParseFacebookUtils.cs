// Stand-in for the Parse SDK's ParseFacebookUtils: Facebook ids linked to users on the in-memory server (tokens are not checked).
using System;
using System.Threading.Tasks;

namespace Parse
{
    /// <summary>
    /// Links Facebook ids to users. One Facebook id belongs to at most one user; logging in with an
    /// unlinked id creates a new user with a generated username, as Parse does.
    /// </summary>
    public static class ParseFacebookUtils
    {
        /// <summary>
        /// Logs in (and makes CurrentUser) the user linked to userId, creating it when none is.
        /// </summary>
        public static Task<ParseUser> LogInAsync(string userId, string accessToken, DateTime expiration)
        {
            return LocalServer.Run(() =>
            {
                ParseUser user = LocalServer.LogInWithFacebook(userId);
                ParseUser.CurrentUser = user;
                return user;
            });
        }

        public static bool IsLinked(ParseUser user)
        {
            lock (LocalServer.Sync)
            {
                return LocalServer.IsLinked(user);
            }
        }

        /// <summary>
        /// Fails with AccountAlreadyLinked when userId belongs to another user; replaces the user's
        /// earlier link.
        /// </summary>
        public static Task LinkAsync(ParseUser user, string userId, string accessToken, DateTime expiration)
        {
            return LocalServer.Run(() => LocalServer.Link(user, userId));
        }

        public static Task UnlinkAsync(ParseUser user)
        {
            return LocalServer.Run(() => LocalServer.Unlink(user));
        }
    }
}
