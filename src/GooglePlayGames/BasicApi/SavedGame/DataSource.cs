/*
 * Chooses whether a read may use a cache or must use the network.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum DataSource
	{
		ReadCacheOrNetwork = 0,
		ReadNetworkOnly = 1
	}
}
