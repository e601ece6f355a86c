namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// Result interface or app request calls.
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>
        /// Gets the request id.
        /// </summary>
        string RequestID { get; }

        /// <summary>
        /// Gets the list of users the request was sent to.
        /// </summary>
        IEnumerable<string> To { get; }
    }
}
