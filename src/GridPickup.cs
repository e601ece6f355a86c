using UnityEngine;

/// <summary>
/// A pickup object shown on the board; an IGridPickup effect is handed one when it starts.
/// </summary>
public class GridPickup : MonoBehaviour
{
    public SpriteRenderer sprite;
}
