namespace Facebook.Unity
{
    /// <summary>
    /// Delegate for init calls.
    /// </summary>
    public delegate void InitDelegate();
}
