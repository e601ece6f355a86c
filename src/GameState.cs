using System.Collections.Generic;
using ParseModule;
using UserInterface.System;

/// <summary>
/// The game screen for one level: the "Game" scene with "GameUi" on the panel layer, which holds
/// the puzzle, the board builder and input. Beginning the state reads the level file and lays
/// out the board: each line's source and home, bridges where two lines cross, pickups, free
/// cells on the lines and brambles everywhere else. Playing a campaign or roadblock level takes a
/// life, given back on a win.
/// </summary>
public class GameState : UiState
{
    /// <summary>
    /// The moves boost (accepted from a friend's Moves message or bought) adds this share, in
    /// percent and rounded up, to the next campaign or roadblock level's moves.
    /// </summary>
    private const int _MOVES_BOOST_PERCENT = 20;

    public GameState(LevelData data)
    {
        LevelData = data;
    }

    public LevelData LevelData { get; private set; }

    public override string SceneToLoad
    {
        get { return "Game"; }
    }

    protected override string UiToLoad
    {
        get { return "GameUi"; }
    }

    public override void BeginState()
    {
        base.BeginState();
        if (SpawnedUi == null)
            return;

        PuzzleData puzzle = GridLoader.LoadLevel(LevelData);
        if (puzzle == null)
            return;

        BuildBoard(puzzle);

        if (LevelData.isFreeplay)
            GameStateController.UpdateQpAttempts(LevelData.map, QuickplayMediator.GetPackLevel(LevelData.map, LevelData.quest, LevelData.level));
        else
        {
            if (LevelData.quest >= 0)
                GameStateController.UpdateLevelAttempts(LevelData);
            GameStateController.UpdateVirtualGoods(GameStateController.VirtualGoodType.Life, -1);
        }

        StartTutorial(puzzle.isTutorial);
    }

    private void BuildBoard(PuzzleData puzzle)
    {
        IntVector2 size = puzzle.gridSize;
        int lineCount = puzzle.lineData.Count;

        // Package 0 is always loaded: free cells take their blank tile from it.
        List<int> packages = new List<int>(puzzle.spriteIds);
        if (!packages.Contains(0))
            packages.Add(0);
        GridSprites.Instance.InitialiseSprites(packages);

        int moves = puzzle.moves;
        // The boost is used up by the level it is added to.
        if (!LevelData.isFreeplay && GameStateController.GameState.MovesBoost == 1)
        {
            moves += UnityEngine.Mathf.CeilToInt(moves * _MOVES_BOOST_PERCENT / 100f);
            GameStateController.GameState.MovesBoost = 0;
        }
        Puzzle.Instance.InitPuzzle(puzzle, lineCount, moves, size.x * size.y, LevelData.isFreeplay);

        Grid grid = GetControl<Grid>();
        GridElement[] cells = grid.Init(size);
        grid.SetCameraSize(size);
        BackgroundBuilder.Instance.BuildBackgroundGrid(cells);

        // How many lines end on, and pass through, each cell.
        Dictionary<IntVector2, List<int>> ends = new Dictionary<IntVector2, List<int>>();
        Dictionary<IntVector2, List<int>> passes = new Dictionary<IntVector2, List<int>>();
        for (int i = 0; i < lineCount; i++)
        {
            List<IntVector2> line = puzzle.lineData[i];
            Register(ends, line[line.Count - 1], i);
            for (int j = 1; j < line.Count - 1; j++)
                Register(passes, line[j], i);
        }

        Dictionary<IntVector2, CollectionItem> items = new Dictionary<IntVector2, CollectionItem>();
        if (puzzle.collectionItems != null)
        {
            foreach (CollectionItem item in puzzle.collectionItems)
                items[item.position] = item;
        }

        GridNodeInitialiser initialiser = GridNodeInitialiser.Instance;
        HashSet<IntVector2> placed = new HashSet<IntVector2>();

        for (int i = 0; i < lineCount; i++)
        {
            IntVector2 start = puzzle.lineData[i][0];
            initialiser.AddPoint(i, Grid.Get(start.x, start.y), new GridStartElement(), puzzle.spriteIds[i]);
            placed.Add(start);
        }

        foreach (KeyValuePair<IntVector2, List<int>> end in ends)
        {
            GridElement cell = Grid.Get(end.Key.x, end.Key.y);
            int first = end.Value[0];
            if (end.Value.Count > 1)
                initialiser.AddMultiEndPoint(cell, first, end.Value[1], puzzle.spriteIds[first]);
            else
                initialiser.AddEndElement(first, cell, new GridEndElement(), PickupCells(items, first), puzzle.spriteIds[first]);
            placed.Add(end.Key);
        }

        int bridges = 0;
        foreach (KeyValuePair<IntVector2, List<int>> pass in passes)
        {
            if (placed.Contains(pass.Key))
                continue;
            GridElement cell = Grid.Get(pass.Key.x, pass.Key.y);
            CollectionItem item;
            if (pass.Value.Count > 1)
            {
                initialiser.AddBridgePoint(cell);
                bridges++;
            }
            else if (items.TryGetValue(pass.Key, out item))
                initialiser.AddCollectionPoint(item.id, cell, new GridCollectionElement(), puzzle.spriteIds[item.id]);
            else
                initialiser.AddEmptyElement(cell);
            placed.Add(pass.Key);
        }

        for (int i = 0; i < cells.Length; i++)
        {
            if (!placed.Contains(cells[i].node.GridPosition))
                initialiser.AddBlankPoint(cells[i]);
        }

        HintVendor.LinkVenderToPuzzle(puzzle, cells);
        Puzzle.Instance.Bridges = bridges;
        Pickups.Instance.Init(cells);

        GridFillBar fillBar = GetControl<GridFillBar>();
        bool roadblock = LevelData.quest < 0 && !LevelData.isFreeplay;
        fillBar.SetStarLocations(Puzzle.Instance.StarFractions);
        fillBar.SetRoadblock(roadblock);
        if (roadblock)
        {
            fillBar.DisableStars();
            Puzzle.Instance.InitRoadblock();
        }
        Puzzle.Instance.TriggerEmptyChanged();
    }

    private static void Register(Dictionary<IntVector2, List<int>> cells, IntVector2 position, int line)
    {
        List<int> lines;
        if (!cells.TryGetValue(position, out lines))
            cells[position] = lines = new List<int>();
        lines.Add(line);
    }

    private static List<GridElement> PickupCells(Dictionary<IntVector2, CollectionItem> items, int line)
    {
        List<GridElement> cells = new List<GridElement>();
        foreach (CollectionItem item in items.Values)
        {
            if (item.id == line)
                cells.Add(Grid.Get(item.position.x, item.position.y));
        }
        return cells;
    }

    /// <summary>
    /// A level's isTutorial names the tutorial popup to open ("Hint", "Bridge", "Food",
    /// "MultiHome", "Roadblock"); any other text has the pointer walk the player through a line.
    /// </summary>
    private void StartTutorial(string tutorial)
    {
        if (string.IsNullOrEmpty(tutorial))
            return;
        Popup popup = null;
        switch (tutorial)
        {
            case "Hint": popup = new TutorialHintPopup(); break;
            case "Bridge": popup = new TutorialBridgePopup(); break;
            case "Food": popup = new TutorialFoodPopup(); break;
            case "MultiHome": popup = new TutorialMultiHomePopup(); break;
            case "Roadblock": popup = new TutorialRoadblockPopup(); break;
        }
        if (popup != null)
            PopupMachine.Spawn(popup);
        else
            TutorialSequencer.Begin(HintVendor.GetTutorialLine());
    }

    /// <summary>
    /// After the hint tutorial popup: the pointer shows the hint button.
    /// </summary>
    public void EnableHintTutorial()
    {
        TutorialSequencer.PointAtHint();
    }

    /// <summary>
    /// The goblin's time left in its interval, from 1 down to 0, shown on the fill bar.
    /// </summary>
    public void UpdateGoblinBar(float value)
    {
        GridFillBar fillBar = GetControl<GridFillBar>();
        if (fillBar != null)
            fillBar.SetTarget(value);
    }

    /// <summary>
    /// The back key asks before leaving a level, which costs its life; a quickplay level is left
    /// at once.
    /// </summary>
    public override void Escape()
    {
        if (LevelData.isFreeplay)
            LevelEndNavigation.QuickplayExit(LevelData);
        else
            PopupMachine.Spawn(new QuitConfirmationPopup(LevelData));
    }
}
