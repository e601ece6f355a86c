namespace Facebook.Unity
{
    /// <summary>
    /// Action types for app requests.
    /// </summary>
    public enum OGActionType
    {
        /// <summary>
        /// SEND is the zero value, so an unset action type reads as SEND.
        /// </summary>
        SEND,
        ASKFOR,
        TURN,
    }
}
