using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi {
    /// <summary>
    /// Enumerates the leaderboard collections available to the game.
    /// </summary>
    public enum LeaderboardCollection {
        /// <summary>
        /// Leaderboards able to be accessed by users outside the game.
        /// </summary>
        Public = 1,
        /// <summary>
        /// Leaderboards only able to be accessed by the game's users.
        /// </summary>
        Social = 2,
    }
}
