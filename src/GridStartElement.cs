/// <summary>
/// A line's source, where its animal waits. It always carries its line (LineIds[0]) and has no
/// input; its output is the first cell drawn.
/// </summary>
public class GridStartElement : GridNode
{
    public override bool CheckSourcePointReset(GridElement element)
    {
        return true;
    }

    public override bool CheckValidInput(GridElement element)
    {
        return false;
    }

    /// <summary>
    /// Another line may never reach this source.
    /// </summary>
    public override bool CheckContinuePolling(GridElement element)
    {
        Polled = element;
        return !IsSelf(element) && LineOf(element) != LineIds[0];
    }

    /// <summary>
    /// Touching the source again, or tracing back into it, cuts the whole line.
    /// </summary>
    public override bool CheckSelfCollision(GridElement element)
    {
        return LineOf(element) == LineIds[0] && TileOutputs[0] != null;
    }

    public override void ExitElement(GridElement element, GridElement lastElement)
    {
        TileOutputs[0] = element;
        UpdateGraphic();
    }

    public override void BacktrackElement(GridElement element)
    {
        TileOutputs[0] = null;
        UpdateGraphic();
    }

    public override bool CheckBacktrackContinuation()
    {
        return true;
    }

    public override void SetInput(GridElement element)
    {
    }

    public override GridElement GetTileInput(GridElement element)
    {
        return null;
    }

    public override void UpdateGraphic()
    {
        if (Sprite == null)
            return;
        if (TileOutputs[0] == null)
        {
            Sprite.sprite = PackageSprite(SpriteDefinitions.SpriteTypes.Source);
            return;
        }
        switch (DirectionOf(TileOutputs[0]))
        {
            case PathObject.TilePosition.Above: Sprite.sprite = PackageSprite(SpriteDefinitions.SpriteTypes.StartUp); break;
            case PathObject.TilePosition.Below: Sprite.sprite = PackageSprite(SpriteDefinitions.SpriteTypes.StartDown); break;
            case PathObject.TilePosition.Left: Sprite.sprite = PackageSprite(SpriteDefinitions.SpriteTypes.StartLeft); break;
            default: Sprite.sprite = PackageSprite(SpriteDefinitions.SpriteTypes.StartRight); break;
        }
    }

    public override bool VerifyPointCompletion()
    {
        return TileOutputs[0] != null;
    }
}
