/**
 *	Interface for pickups in game, effects when collected.
 */


public interface IGridPickup
{
	#region variables

    GridPickup Pickup
    {
        get;
        set;
    }
	#endregion

    /// <summary>
    /// The pickup and duration are handed over here, so call this before TriggerPickup.
    /// </summary>
    void Init(GridPickup pickup, float duration);

    /// <summary>
    /// For runtime interactions.
    /// </summary>
    void TriggerPickup();

    /// <summary>
    /// Cleanup logic.
    /// </summary>
    void DestroyPickup();
}
