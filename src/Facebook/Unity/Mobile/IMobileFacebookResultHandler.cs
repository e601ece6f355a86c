namespace Facebook.Unity.Mobile
{
    /// <summary>
    /// An interface used by Facebook SDK implementation that send results back from the server.
    /// This is the object converted into a json to parse the result.
    /// </summary>
    internal interface IMobileFacebookResultHandler : IFacebookResultHandler
    {
        /// <summary>
        /// Same three events as IMobileFacebookCallbackHandler, but each takes a ResultContainer
        /// rather than a raw string. Keep the two interfaces in step.
        /// </summary>
        void OnAppInviteComplete(ResultContainer resultContainer);

        void OnFetchDeferredAppLinkComplete(ResultContainer resultContainer);

        void OnRefreshCurrentAccessTokenComplete(ResultContainer resultContainer);
    }
}
