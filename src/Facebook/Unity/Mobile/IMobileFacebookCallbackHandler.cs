namespace Facebook.Unity.Mobile
{
    /// <summary>
    /// A callback handler interface that is attached to GameObjects to be sent messages by the
    /// native Android and iOS wrapper.
    /// </summary>
    internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
    {
        /// <summary>
        /// Each method receives the raw message string from native code.
        /// IMobileFacebookResultHandler gets the same events as a ResultContainer.
        /// </summary>
        void OnAppInviteComplete(string message);

        void OnFetchDeferredAppLinkComplete(string message);

        void OnRefreshCurrentAccessTokenComplete(string message);
    }
}
