namespace Facebook.Unity
{
    /// <summary>
    /// Http Methods to use with Facebook.Api()
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// Only these three verbs exist, so other HTTP methods cannot be expressed.
        /// </summary>
        GET,
        POST,
        DELETE,
    }
}
