namespace Facebook.Unity
{
    /// <summary>
    /// Modes for the share dialog.
    /// </summary>
    public enum ShareDialogMode
    {
        /// <summary>
        /// AUTOMATIC is first and so is the default when no mode is set.
        /// </summary>
        AUTOMATIC,
        NATIVE,
        WEB,
        FEED,
    }
}
