namespace Facebook.Unity
{
    /// <summary>
    /// Result interface for internal use calls.
    /// </summary>
    internal interface IInternalResult : IResult
    {
        /// <summary>
        /// Gets the callback id.
        /// </summary>
        string CallbackId { get; }
    }
}
