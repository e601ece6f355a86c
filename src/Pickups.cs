using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board's pickups (collection cells): which are still to be collected, and the reveal
/// booster's flash on one of them.
/// </summary>
public class Pickups : MonoBehaviour
{
    private static Pickups _instance;

    public static Pickups Instance
    {
        get
        {
            if (_instance != null)
                return _instance;
            _instance = FindObjectOfType(typeof(Pickups)) as Pickups;
            return _instance;
        }
    }

    private readonly List<GridCollectionElement> _pickups = new List<GridCollectionElement>();

    /// <summary>
    /// Records the pickups of a newly built board.
    /// </summary>
    public void Init(GridElement[] grid)
    {
        _pickups.Clear();
        for (int i = 0; i < grid.Length; i++)
        {
            GridCollectionElement item = grid[i].node as GridCollectionElement;
            if (item != null)
                _pickups.Add(item);
        }
    }

    /// <summary>
    /// Fades in the first pickup still to be collected, so the player sees where it lies.
    /// </summary>
    public void RevealPickupLocation()
    {
        GridCollectionElement item = _pickups.Find(pickup => !pickup.Collected);
        if (item != null && item.Sprite != null)
            GridEffects.Instance.FadeAlphaForTile(item.Sprite);
    }
}
