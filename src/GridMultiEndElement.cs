/// <summary>
/// A home shared by two lines: slot 0 is LineIds[0]'s, slot 1 LineIds[1]'s.
/// </summary>
public class GridMultiEndElement : GridEndElement
{
    /// <summary>
    /// Two slots make Init create two entries in TileInputs, TileOutputs and LineIds, and make
    /// ResetElement and ClearInputOutput walk both.
    /// </summary>
    protected override int Slots { get { return 2; } }

    /// <summary>
    /// While a backtrack runs this names the line being cleared, so the backtrack walks on.
    /// </summary>
    public override int GetCurrentLineID()
    {
        int backTrackId = GridInput.Instance.backTrackId;
        // When no backtrack involves either line, slot 0's line stands for the tile.
        return LineIds.Contains(backTrackId) ? backTrackId : LineIds[0];
    }

    public override void UpdateGraphic()
    {
        // The home point shows the End sprite whether or not any line is connected.
        if (homePoint != null)
            homePoint.sprite = PackageSprite(SpriteDefinitions.SpriteTypes.End);
        if (Sprite == null)
            return;
        if (TileInputs[0] == null || TileInputs[1] == null)
        {
            base.UpdateGraphic();
            // When only slot 1 is joined, the end piece is turned toward slot 1's neighbour,
            // overriding the sprite the base just set.
            if (TileInputs[0] == null && TileInputs[1] != null)
                Sprite.sprite = EndSprite(DirectionOf(TileInputs[1]));
            return;
        }
        PathObject.TilePosition a = DirectionOf(TileInputs[0]), b = DirectionOf(TileInputs[1]);
        SpriteDefinitions.SpriteTypes type;
        // Both slots are joined, so the pipe joining their two sides picks the end piece: inputs
        // from Left and Above give TopLeft, drawn as EndUpLeft.
        switch (PipeType(a, b))
        {
            case SpriteDefinitions.SpriteTypes.Horizontal: type = SpriteDefinitions.SpriteTypes.EndRightLeft; break;
            case SpriteDefinitions.SpriteTypes.Vertical: type = SpriteDefinitions.SpriteTypes.EndUpDown; break;
            case SpriteDefinitions.SpriteTypes.TopLeft: type = SpriteDefinitions.SpriteTypes.EndUpLeft; break;
            case SpriteDefinitions.SpriteTypes.TopRight: type = SpriteDefinitions.SpriteTypes.EndUpRight; break;
            case SpriteDefinitions.SpriteTypes.BottomLeft: type = SpriteDefinitions.SpriteTypes.EndDownLeft; break;
            default: type = SpriteDefinitions.SpriteTypes.EndDownRight; break;
        }
        Sprite.sprite = PackageSprite(type);
    }
}
