/// <summary>
/// A pickup placed in a level: the line whose animal collects it and the cell it lies on.
/// </summary>
[System.Serializable]
public struct CollectionItem
{
    public int id;
    public IntVector2 position;
}
