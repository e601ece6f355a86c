namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface for results.
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Gets the error, if any.
        /// </summary>
        string Error { get; }

        /// <summary>
        /// Gets the result dictionary.
        /// </summary>
        IDictionary<string, object> ResultDictionary { get; }

        /// <summary>
        /// Gets the raw result.
        /// </summary>
        string RawResult { get; }

        /// <summary>
        /// Gets whether the result was cancelled.
        /// </summary>
        bool Cancelled { get; }
    }
}
