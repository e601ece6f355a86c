using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A line's home. Only its own line (LineIds[0]) may enter, and only once every cell in
/// RequiredCompletedPoints (the line's pickups) is filled by that line. A line that has entered
/// is complete and cannot be traced on from here.
/// </summary>
public class GridEndElement : GridNode
{
    public SpriteRenderer homePoint;

    public List<GridElement> RequiredCompletedPoints = new List<GridElement>();

    /// <summary>
    /// The slot of the line, or -1 when this home is not the line's.
    /// </summary>
    protected int SlotOf(int lineId)
    {
        return lineId < 0 ? -1 : LineIds.IndexOf(lineId);
    }

    /// <summary>
    /// True once every pickup of the line is filled by that line.
    /// </summary>
    public bool RequiredPointsMet(int lineId)
    {
        for (int i = 0; i < RequiredCompletedPoints.Count; i++)
        {
            GridCollectionElement item = RequiredCompletedPoints[i].node as GridCollectionElement;
            if (item != null && item.CollectionId == lineId && !item.Collected)
                return false;
        }
        return true;
    }

    public override bool CheckContinuePolling(GridElement element)
    {
        Polled = element;
        if (IsSelf(element))
            return true;
        int slot = SlotOf(LineOf(element));
        return slot < 0 || TileInputs[slot] != null || !RequiredPointsMet(LineOf(element));
    }

    public override bool ContinueMoveCompletion()
    {
        int slot = SlotOf(LineOf(Polled));
        return slot >= 0 && TileInputs[slot] == null && IsAdjacent(Polled);
    }

    /// <summary>
    /// The animal walks on into its home, which completes the line.
    /// </summary>
    public override void EnterElement(GridElement element)
    {
        TileInputs[SlotOf(LineOf(element))] = element;
        UpdateGraphic();
        GridInput.Instance.CompleteEndPointAnimalMovement(Cell);
    }

    /// <summary>
    /// A completed line cannot be traced on past its home.
    /// </summary>
    public override bool LeftTileLogic(GridElement element)
    {
        for (int i = 0; i < TileInputs.Count; i++)
        {
            if (TileInputs[i] != null)
                return true;
        }
        return false;
    }

    public override void BacktrackElement(GridElement element)
    {
        for (int i = 0; i < TileInputs.Count; i++)
        {
            if (TileInputs[i] == element)
                TileInputs[i] = null;
        }
        UpdateGraphic();
    }

    public override bool CheckBacktrackContinuation()
    {
        return TileInputs.Exists(input => input != null);
    }

    public override GridElement GetTileInput(GridElement element)
    {
        int slot = SlotOf(LineOf(element));
        return slot >= 0 ? TileInputs[slot] : TileInputs[0];
    }

    public override GridElement GetTileOutput(GridElement element)
    {
        return null;
    }

    public override void SetInput(GridElement element)
    {
        int slot = SlotOf(LineOf(element));
        if (slot >= 0)
            TileInputs[slot] = element;
    }

    public override void UpdateGraphic()
    {
        if (homePoint != null)
            homePoint.sprite = PackageSprite(SpriteDefinitions.SpriteTypes.End);
        if (Sprite == null)
            return;
        Sprite.sprite = TileInputs[0] == null ? PackageSprite(SpriteDefinitions.SpriteTypes.End) : EndSprite(DirectionOf(TileInputs[0]));
    }

    /// <summary>
    /// The home piece for a line that arrived from the given side.
    /// </summary>
    protected Sprite EndSprite(PathObject.TilePosition from)
    {
        switch (from)
        {
            case PathObject.TilePosition.Above: return PackageSprite(SpriteDefinitions.SpriteTypes.EndUp);
            case PathObject.TilePosition.Below: return PackageSprite(SpriteDefinitions.SpriteTypes.EndDown);
            case PathObject.TilePosition.Left: return PackageSprite(SpriteDefinitions.SpriteTypes.EndLeft);
            default: return PackageSprite(SpriteDefinitions.SpriteTypes.EndRight);
        }
    }

    /// <summary>
    /// True when every line homed here has arrived.
    /// </summary>
    public override bool VerifyPointCompletion()
    {
        return !TileInputs.Exists(input => input == null);
    }
}
