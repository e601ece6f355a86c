namespace GooglePlayGames.BasicApi {
    /// <summary>
    /// Enumerates the possible start positions for a leaderboard query.
    /// </summary>
    public enum LeaderboardStart {
        /// <summary>
        /// The top scores.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// The results surrounding the player's score.
        /// </summary>
        PlayerCentered = 2,
    }
}
