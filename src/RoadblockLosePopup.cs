/// <summary>
/// Popup descriptor for a lost roadblock level, carrying the LevelData that its control reads on
/// opening.
/// </summary>
public class RoadblockLosePopup : UserInterface.System.Popup
{
    public RoadblockLosePopup(LevelData levelData)
    {
        Data = levelData;
    }

    protected override string UiToLoad { get { return "RoadblockLosePopup"; } }

    public LevelData Data { get; private set; }
}
