namespace GooglePlayGames.BasicApi {
    /// <summary>
    /// Enumerates the possible time boundaries for a leaderboard query.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// The daily time span.
        /// </summary>
        Daily = 1,

        /// <summary>
        /// The weekly time span.
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// The all-time time span.
        /// </summary>
        AllTime = 3,
    }
}
