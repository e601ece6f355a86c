// Stand-in for the Parse SDK's ParseClient: here only the host's way to clear the in-memory server.
namespace Parse
{
    /// <summary>
    /// Host-side control of the local Parse server that lives in this process.
    /// </summary>
    public static class ParseClient
    {
        /// <summary>
        /// Forgets every object, password and Facebook link, logs the current user out and empties the
        /// current config. Registered subclasses and ParseConfig.SettingsFile are kept.
        /// </summary>
        public static void ResetLocalServer()
        {
            LocalServer.Reset();
            ParseConfig.ClearCurrent();
        }
    }
}
