namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// Result interface if the game was launched via an app link. This is launched either when 
    ///  a user clicks an app link poster on Facebook in their News Feed on desktop or when 
    /// a user clicks a link within an app on iOS (if set up properly).
    /// </summary>
    public interface IAppLinkResult : IResult
    {
        /// <summary>
        /// Gets the url.
        /// </summary>
        string Url { get; }

        /// <summary>
        /// Gets the target URL.
        /// </summary>
        string TargetUrl { get; }

        /// <summary>
        /// Gets the ref.
        /// </summary>
        string Ref { get; }

        /// <summary>
        /// Gets the additional properties passed to advanced App Links.
        /// </summary>
        IDictionary<string, object> Extras { get; } 
    }
}
