namespace Facebook.Unity
{
    /// <summary>
    /// Result interface for group creation call.
    /// </summary>
    public interface IGroupCreateResult : IResult
    {
        /// <summary>
        /// Gets the group id.
        /// </summary>
        string GroupId { get; }
    }
}
