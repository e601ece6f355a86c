namespace Facebook.Unity
{
    /// <summary>
    /// Delegate for Facebook calls that returns a result.
    /// </summary>
    /// <typeparam name="T">Type of IResult</typeparam>
    public delegate void FacebookDelegate<T>(T result)
        where T : IResult;
}
