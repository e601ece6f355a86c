/// <summary>
/// A free cell a line may pass through. It is filled while it has an input; LineIds[0] holds the
/// line filling it, or -1 when free.
/// </summary>
public class GridEmptyElement : GridNode
{
    /// <summary>
    /// The line that last filled the cell, kept after the line is cut so a backtrack can still
    /// name the line it is clearing.
    /// </summary>
    protected int _lastLineId = -1;

    public bool Filled { get { return TileInputs[0] != null; } }

    /// <summary>
    /// A filled cell can start a turn: the line continues from here.
    /// </summary>
    public override bool CheckSourcePointReset(GridElement element)
    {
        return Filled;
    }

    public override bool CheckValidInput(GridElement element)
    {
        return !Filled;
    }

    public override bool CheckContinuePolling(GridElement element)
    {
        Polled = element;
        return false;
    }

    /// <summary>
    /// The cell is on the tracing line and something lies past it to cut away: either a later part
    /// of the line, or the line's own head touched again with more drawn beyond it.
    /// </summary>
    public override bool CheckSelfCollision(GridElement element)
    {
        if (!Filled || LineIds[0] != LineOf(element))
            return false;
        return !IsSelf(element) || TileOutputs[0] != null;
    }

    public override bool CheckOtherCollision(GridElement element)
    {
        return Filled && !IsSelf(element) && LineIds[0] != LineOf(element);
    }

    /// <summary>
    /// A free cell next to the tile the move comes from can be entered.
    /// </summary>
    public override bool ContinueMoveCompletion()
    {
        return !Filled && IsAdjacent(Polled);
    }

    public override void EnterElement(GridElement element)
    {
        TileInputs[0] = element;
        TileOutputs[0] = null;
        SpriteId = element.node.SpriteId;
        _lastLineId = LineOf(element);
        LineIds[0] = _lastLineId;
        UpdateProgressGraphic();
    }

    public override void ExitElement(GridElement element, GridElement lastElement)
    {
        TileOutputs[0] = element;
        UpdateGraphic();
    }

    /// <summary>
    /// Frees the cell; the last line id is kept for GetCurrentLineID.
    /// </summary>
    public override void BacktrackElement(GridElement element)
    {
        TileInputs[0] = null;
        TileOutputs[0] = null;
        LineIds[0] = -1;
        UpdateGraphic();
    }

    public override bool CheckBacktrackContinuation()
    {
        return Filled;
    }

    public override void ResetElement()
    {
        BacktrackElement(null);
    }

    /// <summary>
    /// Reconnects the cell to the tile before it after a cut; the cell rejoins the line it was on.
    /// </summary>
    public override void SetInput(GridElement element)
    {
        TileInputs[0] = element;
        LineIds[0] = element != null ? _lastLineId : -1;
    }

    public override void ClearInput()
    {
        TileInputs[0] = null;
        LineIds[0] = -1;
    }

    public override void UpdateGraphic()
    {
        if (Sprite == null)
            return;
        if (!Filled)
            Sprite.sprite = BlankSprite();
        else if (TileOutputs[0] == null)
            UpdateProgressGraphic();
        else
            Sprite.sprite = PackageSprite(PipeType(DirectionOf(TileInputs[0]), DirectionOf(TileOutputs[0])));
    }

    public override void UpdateProgressGraphic()
    {
        if (Sprite == null)
            return;
        if (Filled && TileOutputs[0] == null)
            Sprite.sprite = PackageSprite(ProgressType(DirectionOf(TileInputs[0])));
        else
            UpdateGraphic();
    }

    public override bool VerifyPointCompletion()
    {
        return Filled;
    }

    public override int GetCurrentLineID()
    {
        return _lastLineId;
    }

    public override bool AllowAlphaFade()
    {
        return true;
    }
}
