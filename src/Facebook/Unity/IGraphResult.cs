namespace Facebook.Unity
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Result interface for Api calls.
    /// </summary>
    public interface IGraphResult : IResult
    {
        /// <summary>
        /// Gets the results as a list.
        /// </summary>
        IList<object> ResultList { get; }

        /// <summary>
        /// Gets the texture resulting from a picture call.
        /// </summary>
        Texture2D Texture { get; }
    }
}
