/// <summary>
/// Values shared across the game.
/// </summary>
public static class Constants
{
	/// <summary>
	/// The animal on each of the nine paths of a new player: animal ids equal to the path index,
	/// the ids PathMediator falls back to.
	/// </summary>
	public static readonly int[] INITIAL_SELECTED_ANIMALS = { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
}
