// Stand-in for the Parse SDK's ParseException: the error a faulted task carries inside its AggregateException.
using System;

namespace Parse
{
    /// <summary>
    /// An error answered by the (local) Parse server, with the server's error code.
    /// </summary>
    public class ParseException : Exception
    {
        /// <summary>
        /// The Parse error codes this stand-in answers with, numbered as the Parse server numbers them.
        /// </summary>
        public enum ErrorCode
        {
            OtherCause = -1,
            ConnectionFailed = 100,
            ObjectNotFound = 101,
            InvalidJSON = 107,
            ScriptFailed = 141,
            UsernameMissing = 200,
            PasswordMissing = 201,
            UsernameTaken = 202,
            EmailTaken = 203,
            EmailNotFound = 205,
            AccountAlreadyLinked = 208
        }

        internal ParseException(ErrorCode code, string message, Exception cause = null)
            : base(message, cause)
        {
            Code = code;
        }

        public ErrorCode Code { get; private set; }
    }
}
