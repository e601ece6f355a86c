using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared storage and defaults for the tile types. By default a tile takes no part in a line: it
/// cannot start a turn, stops polling and is never entered. Slot i of TileInputs, TileOutputs and
/// LineIds belongs to one line passing the tile; most tiles have one slot.
/// </summary>
public abstract class GridNode : IGridElement
{
    #region variables

    public SpriteRenderer Sprite { get; set; }

    public Transform SpritePos { get; set; }

    public IntVector2 GridPosition { get; set; }

    public List<GridElement> TileInputs { get; set; }

    public List<GridElement> TileOutputs { get; set; }

    public List<int> LineIds { get; set; }

    public string BackgroundIdentifier { get; set; }

    public virtual int SpriteId { get; set; }

    /// <summary>
    /// The element last handed to CheckContinuePolling: the tile a move into this one comes from.
    /// </summary>
    protected GridElement Polled { get; set; }

    /// <summary>
    /// How many lines the tile can hold at once.
    /// </summary>
    protected virtual int Slots { get { return 1; } }

    /// <summary>
    /// The cell this node belongs to.
    /// </summary>
    protected GridElement Cell { get { return Grid.Get(GridPosition.x, GridPosition.y); } }

    #endregion

    #region methods

    /// <summary>
    /// Creates one empty slot per line the tile can hold; position and sprite are left as set.
    /// </summary>
    public virtual void Init()
    {
        TileInputs = new List<GridElement>();
        TileOutputs = new List<GridElement>();
        LineIds = new List<int>();
        for (int i = 0; i < Slots; i++)
        {
            TileInputs.Add(null);
            TileOutputs.Add(null);
            LineIds.Add(-1);
        }
        BackgroundIdentifier = GetType().Name;
    }

    public virtual bool LeftTileLogic(GridElement element)
    {
        return false;
    }

    public virtual bool CheckSourcePointReset(GridElement element)
    {
        return false;
    }

    public virtual bool CheckValidInput(GridElement element)
    {
        return true;
    }

    public virtual bool ContinueMoveCompletion()
    {
        return false;
    }

    public virtual bool CheckContinuePolling(GridElement element)
    {
        Polled = element;
        return true;
    }

    public virtual bool CheckSelfCollision(GridElement element)
    {
        return false;
    }

    public virtual bool CheckOtherCollision(GridElement element)
    {
        return false;
    }

    public virtual void ResetElement()
    {
        for (int i = 0; i < Slots; i++)
        {
            TileInputs[i] = null;
            TileOutputs[i] = null;
        }
        UpdateGraphic();
    }

    public virtual void BacktrackElement(GridElement element)
    {
    }

    public virtual bool CheckBacktrackContinuation()
    {
        return false;
    }

    public virtual void EnterElement(GridElement element)
    {
    }

    public virtual void ExitElement(GridElement element, GridElement lastElement)
    {
    }

    public virtual void UpdateGraphic()
    {
    }

    public virtual void UpdateProgressGraphic()
    {
        UpdateGraphic();
    }

    public virtual GridElement GetTileInput(GridElement element)
    {
        return TileInputs[0];
    }

    public virtual GridElement GetTileOutput(GridElement element)
    {
        return TileOutputs[0];
    }

    public virtual void SetInput(GridElement element)
    {
        TileInputs[0] = element;
    }

    public virtual void ClearInputOutput(GridElement element)
    {
        for (int i = 0; i < Slots; i++)
        {
            if (TileInputs[i] == element || TileOutputs[i] == element)
            {
                TileInputs[i] = null;
                TileOutputs[i] = null;
            }
        }
    }

    public virtual void ClearInput()
    {
        TileInputs[0] = null;
    }

    public virtual void ClearOutput(GridElement element)
    {
        for (int i = 0; i < Slots; i++)
        {
            if (TileOutputs[i] == element)
                TileOutputs[i] = null;
        }
    }

    public virtual bool VerifyPointCompletion()
    {
        return false;
    }

    public virtual int GetCurrentLineID()
    {
        return LineIds[0];
    }

    public virtual bool AllowAlphaFade()
    {
        return false;
    }

    #endregion

    #region helpers

    /// <summary>
    /// The line the element carries, or -1 for none.
    /// </summary>
    protected static int LineOf(GridElement element)
    {
        return element != null ? element.node.GetCurrentLineID() : -1;
    }

    protected bool IsSelf(GridElement element)
    {
        return element != null && element.node == this;
    }

    /// <summary>
    /// True for the four orthogonal neighbours only.
    /// </summary>
    protected bool IsAdjacent(GridElement element)
    {
        if (element == null)
            return false;
        IntVector2 other = element.node.GridPosition;
        return Mathf.Abs(other.x - GridPosition.x) + Mathf.Abs(other.y - GridPosition.y) == 1;
    }

    /// <summary>
    /// Where the neighbour lies from this tile. Row 0 is the top row, so a smaller y is above.
    /// </summary>
    protected PathObject.TilePosition DirectionOf(GridElement element)
    {
        return PathObject.GetTilePosition(GridPosition, element.node.GridPosition);
    }

    protected Sprite PackageSprite(SpriteDefinitions.SpriteTypes type)
    {
        return GridSprites.Instance.GetSprite(SpriteId, type);
    }

    protected static Sprite BlankSprite()
    {
        return GridSprites.Instance.GetSprite(0, SpriteDefinitions.SpriteTypes.BlankTile);
    }

    /// <summary>
    /// The head piece of a line that entered from the given side.
    /// </summary>
    protected static SpriteDefinitions.SpriteTypes ProgressType(PathObject.TilePosition from)
    {
        switch (from)
        {
            case PathObject.TilePosition.Below: return SpriteDefinitions.SpriteTypes.ProgressBelow;
            case PathObject.TilePosition.Left: return SpriteDefinitions.SpriteTypes.ProgressLeft;
            case PathObject.TilePosition.Right: return SpriteDefinitions.SpriteTypes.ProgressRight;
            default: return SpriteDefinitions.SpriteTypes.ProgressAbove;
        }
    }

    /// <summary>
    /// The piece joining two sides: straights, or the corner named after the two sides it joins.
    /// </summary>
    protected static SpriteDefinitions.SpriteTypes PipeType(PathObject.TilePosition a, PathObject.TilePosition b)
    {
        bool above = a == PathObject.TilePosition.Above || b == PathObject.TilePosition.Above;
        bool below = a == PathObject.TilePosition.Below || b == PathObject.TilePosition.Below;
        bool left = a == PathObject.TilePosition.Left || b == PathObject.TilePosition.Left;
        bool right = a == PathObject.TilePosition.Right || b == PathObject.TilePosition.Right;

        if (left && right) return SpriteDefinitions.SpriteTypes.Horizontal;
        if (above && below) return SpriteDefinitions.SpriteTypes.Vertical;
        if (above && left) return SpriteDefinitions.SpriteTypes.TopLeft;
        if (above && right) return SpriteDefinitions.SpriteTypes.TopRight;
        if (below && left) return SpriteDefinitions.SpriteTypes.BottomLeft;
        return SpriteDefinitions.SpriteTypes.BottomRight;
    }

    #endregion
}
