/// <summary>
/// One bestiary page: its texts, its art and the stars that unlock it. A negative star
/// requirement marks "no entry".
/// </summary>
[System.Serializable]
public struct BestiaryEntry
{
    public string name;
    public string description;
    public string leftResource;
    public string rightResource;
    public string iconResource;
    public int starRequirement;

    public bool IsInvalid
    {
        get { return starRequirement < 0; }
    }

    public bool IsUnlocked
    {
        get { return !IsInvalid && BestiaryMediator.StarsOwned >= starRequirement; }
    }
}
