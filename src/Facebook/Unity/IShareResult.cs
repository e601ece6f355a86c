namespace Facebook.Unity
{
    /// <summary>
    /// Result interface for share calls.
    /// </summary>
    public interface IShareResult : IResult
    {
        /// <summary>
        /// Adds only the post ID. Check the inherited Error and Cancelled before reading it.
        /// </summary>
        string PostId { get; }
    }
}
