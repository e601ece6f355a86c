/// <summary>
/// Serializable record grouping a named list of bestiary entries as an array.
/// </summary>
[System.Serializable]
public struct BestiaryCategory
{
    public string name;
    public BestiaryEntry[] entries;
}
