/*
 * Delegate that reports progress for an ID and passes a bool result to its callback.
 */
using System;


namespace GooglePlayGames {
    internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
}
