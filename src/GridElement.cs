using UnityEngine;

/// <summary>
/// One board cell: its collider takes the touches GridInput raycasts for, its sprite renderer shows
/// the tile, and node holds the tile's behaviour, swapped by GridNodeInitialiser for the cell's type.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(SpriteRenderer))]
public class GridElement : MonoBehaviour
{
    public IGridElement node;
}
