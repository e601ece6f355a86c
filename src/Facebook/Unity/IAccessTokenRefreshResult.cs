namespace Facebook.Unity
{
    /// <summary>
    /// Result interface for access token refresh.
    /// </summary>
    public interface IAccessTokenRefreshResult : IResult
    {
        /// <summary>
        /// Gets the <see cref="Facebook.Unity.AccessToken"/> object for the refresh.
        /// </summary>
        /// <value>The <see cref="Facebook.Unity.AccessToken"/> object for the refresh.</value>
        AccessToken AccessToken { get; }
    }
}
