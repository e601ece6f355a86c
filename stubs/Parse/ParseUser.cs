// Stand-in for the Parse SDK's ParseUser: sign-up, log-in and the current user over the in-memory server.
using System.Threading.Tasks;

namespace Parse
{
    /// <summary>
    /// A row of the "_User" class. Its password goes to the server on sign-up or save and is never
    /// read back. CurrentUser is the user signed up or logged in last, as its registered subclass.
    /// </summary>
    [ParseClassName(CLASS_NAME)]
    public class ParseUser : ParseObject
    {
        internal const string CLASS_NAME = "_User";
        internal const string USERNAME_KEY = "username";
        internal const string EMAIL_KEY = "email";

        private static ParseUser _currentUser;

        private readonly object _passwordLock = new object();
        private string _password;

        public ParseUser()
        {
        }

        public static ParseUser CurrentUser
        {
            get { lock (LocalServer.Sync) { return _currentUser; } }
            internal set { lock (LocalServer.Sync) { _currentUser = value; } }
        }

        public string Username
        {
            get { return GetField<string>(USERNAME_KEY); }
            set { SetField(USERNAME_KEY, value); }
        }

        /// <summary>
        /// Kept until the next sign-up or save hands it to the server.
        /// </summary>
        public string Password
        {
            set { lock (_passwordLock) { _password = value; } }
        }

        public string Email
        {
            get { return GetField<string>(EMAIL_KEY); }
            set { SetField(EMAIL_KEY, value); }
        }

        /// <summary>
        /// Creates the user (and the objects its fields hold) on the server and makes it CurrentUser.
        /// Fails with UsernameMissing, PasswordMissing, UsernameTaken or EmailTaken.
        /// </summary>
        public Task SignUpAsync()
        {
            return LocalServer.Run(() =>
            {
                if (ObjectId != null)
                {
                    throw new ParseException(ParseException.ErrorCode.OtherCause, "Cannot sign up a user that has already signed up.");
                }
                if (string.IsNullOrEmpty(Username))
                {
                    throw new ParseException(ParseException.ErrorCode.UsernameMissing, "Cannot sign up user with an empty name.");
                }
                lock (_passwordLock)
                {
                    if (string.IsNullOrEmpty(_password))
                    {
                        throw new ParseException(ParseException.ErrorCode.PasswordMissing, "Cannot sign up user with an empty password.");
                    }
                }
                LocalServer.Save(this, true);
                CurrentUser = this;
            });
        }

        /// <summary>
        /// Fails with ObjectNotFound for an unknown username or a wrong password.
        /// </summary>
        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            return LocalServer.Run(() =>
            {
                ParseUser user = LocalServer.LogIn(username, password);
                CurrentUser = user;
                return user;
            });
        }

        public static Task LogOutAsync()
        {
            return LocalServer.Run(() => { CurrentUser = null; });
        }

        /// <summary>
        /// Sends nothing; fails with EmailNotFound when no user has this email.
        /// </summary>
        public static Task RequestPasswordResetAsync(string email)
        {
            return LocalServer.Run(() => LocalServer.CheckEmail(email));
        }

        /// <summary>
        /// The password set since the last sign-up or save, if any, cleared as it is handed over.
        /// </summary>
        internal string TakePassword()
        {
            lock (_passwordLock)
            {
                string password = _password;
                _password = null;
                return password;
            }
        }
    }
}
