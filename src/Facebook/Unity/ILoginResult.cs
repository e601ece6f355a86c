namespace Facebook.Unity
{
    /// <summary>
    /// Result interface for login calls.
    /// </summary>
    public interface ILoginResult : IResult
    {
        /// <summary>
        /// Gets the <see cref="Facebook.Unity.AccessToken"/> object for the login result.
        /// </summary>
        /// <value>The <see cref="Facebook.Unity.AccessToken"/> object for the login result.</value>
        AccessToken AccessToken { get; }
    }
}
