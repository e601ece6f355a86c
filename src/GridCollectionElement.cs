/// <summary>
/// A free cell holding a pickup for one line. Any line may pass; the pickup counts as collected
/// while the cell is filled by line CollectionId, and comes back when that line is cut.
/// At rest LineIds[0] names the pickup's line, as GridNodeInitialiser leaves it.
/// </summary>
public class GridCollectionElement : GridEmptyElement
{
    public int CollectionId { get; set; }

    public bool Collected { get { return Filled && _lastLineId == CollectionId; } }

    /// <summary>
    /// The sprite package of the pickup, taken from SpriteId as it stands at Init.
    /// </summary>
    private int _pickupSpriteId;

    public override void Init()
    {
        base.Init();
        _pickupSpriteId = SpriteId;
    }

    public override void BacktrackElement(GridElement element)
    {
        base.BacktrackElement(element);
        LineIds[0] = CollectionId;
    }

    public override void SetInput(GridElement element)
    {
        base.SetInput(element);
        if (element == null)
            LineIds[0] = CollectionId;
    }

    public override void UpdateGraphic()
    {
        if (Sprite != null && !Filled)
            Sprite.sprite = GridSprites.Instance.GetSprite(_pickupSpriteId, SpriteDefinitions.SpriteTypes.CollectionItem);
        else
            base.UpdateGraphic();
    }
}
