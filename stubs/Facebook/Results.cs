// Stand-in for the Facebook Unity SDK's result classes: every answer carries the error that Facebook cannot be reached.
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>An answer that failed: Error set, not cancelled, RawResult the JSON of ResultDictionary ({"error": ...}).</summary>
    internal abstract class FailedResult : IResult
    {
        private const string _unreachable = "Facebook cannot be reached from this machine";

        protected FailedResult()
        {
            ResultDictionary = new Dictionary<string, object> { { "error", Error } };
            RawResult = Json.Serialize(ResultDictionary);
        }

        public string Error
        {
            get { return _unreachable; }
        }

        public IDictionary<string, object> ResultDictionary { get; }

        public string RawResult { get; }

        public bool Cancelled
        {
            get { return false; }
        }
    }

    /// <summary>A failed login: no access token.</summary>
    internal sealed class LoginResult : FailedResult, ILoginResult
    {
        public AccessToken AccessToken
        {
            get { return null; }
        }
    }

    /// <summary>A failed Graph call: no list, no texture.</summary>
    internal sealed class GraphResult : FailedResult, IGraphResult
    {
        public IList<object> ResultList
        {
            get { return null; }
        }

        public Texture2D Texture
        {
            get { return null; }
        }
    }

    /// <summary>A failed app request: no request id, sent to nobody.</summary>
    internal sealed class AppRequestResult : FailedResult, IAppRequestResult
    {
        public string RequestID
        {
            get { return null; }
        }

        public IEnumerable<string> To
        {
            get { return new string[0]; }
        }
    }

    /// <summary>A failed share: no post id.</summary>
    internal sealed class ShareResult : FailedResult, IShareResult
    {
        public string PostId
        {
            get { return null; }
        }
    }
}
