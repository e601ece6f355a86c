/// <summary>
/// A bramble: a cell on no line. Nothing starts, passes or ends here.
/// </summary>
public class GridBlockedElement : GridNode
{
    public override void UpdateGraphic()
    {
        if (Sprite != null)
            Sprite.sprite = GridSprites.Instance.GetGlobalSprite(0);
    }
}
