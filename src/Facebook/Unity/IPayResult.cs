namespace Facebook.Unity
{
    /// <summary>
    /// Result interface for pay calls.
    /// </summary>
    public interface IPayResult : IResult
    {
        /// <summary>
        /// Numeric code alongside the Error string inherited from IResult. Declared as long rather
        /// than int.
        /// </summary>
        long ErrorCode { get; }
    }
}
