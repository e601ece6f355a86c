using System.Collections.Generic;
using ParseModule;
using UnityEngine;
using UnityEngine.UI;
using UserInterface;
using UserInterface.System;
using UserInterface.Store;

/// <summary>
/// The puzzle being played: its moves, clock, hints and completion, and the end of the level.
/// Every release after drawing costs a move; running out of moves loses the level. Once every
/// line reaches its home the board locks and, when the animals stop walking, the level is won.
/// Stars come from how much of the board the lines cover; the score also counts the time left.
/// </summary>
public class Puzzle : MonoBehaviour
{
    private static Puzzle _instance;

    public static Puzzle Instance
    {
        get
        {
            if (_instance != null)
                return _instance;
            _instance = FindObjectOfType(typeof(Puzzle)) as Puzzle;
            return _instance;
        }
    }

    /// <summary>
    /// The share of the open cells the lines must cover for one, two and three stars.
    /// </summary>
    [SerializeField]
    private float[] _starFractions = { 0.5f, 0.75f, 1f };

    /// <summary>
    /// Seconds a hint takes off the clock.
    /// </summary>
    [SerializeField]
    private float _hintTimePenalty = 10f;

    [SerializeField]
    private Text _movesText;

    [SerializeField]
    private GridFillBar _fillBar;

    [SerializeField]
    private GoblinTimer _goblinTimer;

    /// <summary>
    /// True from InitPuzzle until the game background has been fitted to the camera.
    /// </summary>
    public bool isSizingBackground;

    /// <summary>
    /// Seconds left on the clock; hints take time off it.
    /// </summary>
    public float lastTime;

    private PuzzleData _data;
    private int _cellCount;
    private int _movesUsed;
    private float _elapsed;
    private float _fill;
    private bool _timerActive;
    private bool _finished;
    private bool _won;
    private bool _quickplayFailShown;

    /// <summary>
    /// Lines that have reached their home.
    /// </summary>
    public int CompletedPoints { get; private set; }

    /// <summary>
    /// Lines to complete.
    /// </summary>
    public int RequiredPoints { get; private set; }

    /// <summary>
    /// Moves left.
    /// </summary>
    public int AllowedTurns { get; private set; }

    public int Bridges { get; set; }

    /// <summary>
    /// A quickplay level: moves are counted up with no limit, and a hint costs a move.
    /// </summary>
    public bool IsQuickPlay { get; private set; }

    public bool IsRoadblock { get; private set; }

    public bool PuzzleActive
    {
        get { return _data != null && !_finished; }
    }

    public float[] StarFractions
    {
        get { return _starFractions; }
    }

    private LevelData CurrentLevel
    {
        get
        {
            GameState state = StateMachine.State as GameState;
            return state != null ? state.LevelData : new LevelData();
        }
    }

    #region set-up and turns

    public void InitPuzzle(PuzzleData puzzle, int lineCount, int moves, int cellCount, bool quickPlay)
    {
        _data = puzzle;
        RequiredPoints = lineCount;
        AllowedTurns = moves;
        _cellCount = cellCount;
        IsQuickPlay = quickPlay;
        IsRoadblock = false;
        CompletedPoints = 0;
        Bridges = 0;
        lastTime = puzzle.time;
        _movesUsed = 0;
        _elapsed = 0f;
        _fill = 0f;
        _timerActive = false;
        _finished = false;
        _won = false;
        _quickplayFailShown = false;
        isSizingBackground = true;
        UpdateMovesText();
    }

    /// <summary>
    /// Makes this a roadblock puzzle: the goblin splits the clock into one interval per line and
    /// breaks a line whenever an interval runs out.
    /// </summary>
    public void InitRoadblock()
    {
        IsRoadblock = true;
        _goblinTimer.Init(_data.time, RequiredPoints, this);
    }

    /// <summary>
    /// Starts the clock (and the goblin); called on the first touch.
    /// </summary>
    public void StartPuzzle()
    {
        if (_timerActive || _finished)
            return;
        _timerActive = true;
        if (IsRoadblock)
            _goblinTimer.StartGoblinTimer();
    }

    public bool GetTimerActive()
    {
        return _timerActive;
    }

    private void Update()
    {
        if (!_timerActive || _finished || PopupMachine.IsPopupActive)
            return;
        _elapsed += Time.deltaTime;
        lastTime = Mathf.Max(0f, _data.time - _elapsed);
    }

    /// <summary>
    /// Flashes the home of the line being traced.
    /// </summary>
    public void HighlightEndPoint(int lineId)
    {
        foreach (GridEndElement home in FindNodes<GridEndElement>())
        {
            if (home.LineIds.Contains(lineId) && home.homePoint != null)
                GridEffects.Instance.FadeAlphaForTile(home.homePoint);
        }
    }

    /// <summary>
    /// A release after drawing. Out of moves with lines still open, the level is lost; in
    /// quickplay going past the level's moves once brings up the fail popup instead.
    /// </summary>
    public void CompletedTurn()
    {
        if (_finished)
            return;
        _movesUsed++;
        if (IsQuickPlay)
        {
            UpdateMovesText();
            if (!_quickplayFailShown && _movesUsed > _data.moves)
            {
                _quickplayFailShown = true;
                QuickplayFailPopup.TriggerFail(CurrentLevel);
            }
            return;
        }
        AllowedTurns--;
        UpdateMovesText();
        if (AllowedTurns <= 0 && CompletedPoints < RequiredPoints)
            LoseLevel();
    }

    public void ResetQuickPlayUsedMoves()
    {
        _movesUsed = 0;
        UpdateMovesText();
    }

    /// <summary>
    /// Moves bought or earned after running out.
    /// </summary>
    public void AddMovesContinue(int moves)
    {
        AllowedTurns += moves;
        UpdateMovesText();
    }

    private void UpdateMovesText()
    {
        if (_movesText != null)
            _movesText.text = (IsQuickPlay ? _movesUsed : AllowedTurns).ToString();
    }

    /// <summary>
    /// Counts the cells the lines cover and the lines that are home, moves the fill bar, and
    /// finishes the puzzle once every line is home. Runs after every step drawn or cut.
    /// </summary>
    public void TriggerEmptyChanged()
    {
        if (_data == null)
            return;
        int open = _cellCount, filled = 0, completed = 0;
        for (int y = 0; y < Grid.GridSize.y; y++)
        {
            for (int x = 0; x < Grid.GridSize.x; x++)
            {
                IGridElement node = Grid.Get(x, y).node;
                if (node is GridBlockedElement)
                {
                    open--;
                    continue;
                }
                if (node.VerifyPointCompletion())
                    filled++;
                if (node is GridEndElement)
                    completed += node.TileInputs.FindAll(input => input != null).Count;
            }
        }

        int before = CompletedPoints;
        CompletedPoints = completed;
        _fill = open > 0 ? (float)filled / open : 0f;
        if (!IsRoadblock && _fillBar != null)
            _fillBar.SetTarget(_fill);

        if (_finished)
            return;
        if (CompletedPoints >= RequiredPoints)
            FinishPuzzle();
        else if (IsRoadblock && CompletedPoints > before && _timerActive)
            _goblinTimer.ResetGoblinTimer();
    }

    #endregion

    #region hints

    /// <summary>
    /// The hint button: spends a hint on drawing the longest unfinished line, or opens the hint
    /// store when none are left.
    /// </summary>
    public void UseHint()
    {
        if (!PuzzleActive || PopupMachine.IsPopupActive)
            return;
        if (GameStateController.GameState.Hints < 1)
        {
            StorePopup.SpawnHintStore(true);
            return;
        }
        if (!CheckHintEligability(HintVendor.GetTutorialLine().Count))
            return;
        TutorialSequencer.End();
        Boosters.ConsumeBooster(new BoosterHints());
    }

    /// <summary>
    /// A hint needs a running puzzle, no drag in progress and a line of at least two cells.
    /// </summary>
    public bool CheckHintEligability(int hintLength)
    {
        return PuzzleActive && hintLength > 1 && !GridInput.Instance.touchDown;
    }

    /// <summary>
    /// Takes the hint's time off the clock, starting the clock if it has not run yet.
    /// </summary>
    public void EnforceTimePenalty()
    {
        StartPuzzle();
        _elapsed += _hintTimePenalty;
        lastTime = Mathf.Max(0f, _data.time - _elapsed);
        LevelAnalytics.SaveHintHit(GridLoader.levelLoaded);
    }

    #endregion

    #region roadblock goblin

    /// <summary>
    /// The goblin's interval ran out: one drawn line, picked at random, is broken back to its
    /// source. A drag in progress ends first.
    /// </summary>
    public void IssueRoadblockPenalty()
    {
        if (_finished)
            return;
        List<GridElement> drawn = new List<GridElement>();
        foreach (GridElement cell in FindCells<GridStartElement>())
        {
            if (cell.node.GetTileOutput(cell) != null)
                drawn.Add(cell);
        }
        if (drawn.Count == 0)
            return;

        GridInput input = GridInput.Instance;
        input.SimulateEndMouse();
        input.gridCursor.EndMouseCursor();
        input.ClearQue();
        input.GoblinBacktrackLine(drawn[Random.Range(0, drawn.Count)]);
    }

    public void HaltGoblinTimer()
    {
        if (_goblinTimer != null)
            _goblinTimer.StopGoblinCoroutine();
    }

    #endregion

    #region end of the level

    /// <summary>
    /// Every line is home: the board locks, the drag in progress counts as a move, and the win
    /// follows once the animals stop walking.
    /// </summary>
    private void FinishPuzzle()
    {
        _finished = true;
        _timerActive = false;
        GridInput input = GridInput.Instance;
        if (input.touchDown)
        {
            _movesUsed++;
            if (!IsQuickPlay)
                AllowedTurns--;
            UpdateMovesText();
        }
        input.StopInput(true);
        AudioPool.Instance.StopGrowLoop();
        TutorialSequencer.End();
        if (IsRoadblock)
        {
            _goblinTimer.gameFinished = true;
            _goblinTimer.StopGoblinCoroutine();
        }
        GridPathObjects.Instance.TriggerFinishCoroutine();
    }

    /// <summary>
    /// Saves the result and opens the win popup: score and stars for a campaign level (and the
    /// life spent on starting it back), stars and moves for quickplay, and a step through the
    /// roadblock for a roadblock puzzle.
    /// </summary>
    public void WinLevel()
    {
        if (_won)
            return;
        _won = true;

        LevelData data = CurrentLevel;
        int stars = StarsFor(_fill);
        float timeLeft = _data.time > 0 ? Mathf.Clamp01(lastTime / _data.time) : 1f;
        float score = Mathf.Round(100f * _fill * (0.5f + 0.5f * timeLeft));
        CompletionData completion = new CompletionData(score, stars, _movesUsed, _elapsed);
        AchievementTriggers.UnlockQuickThinking(_elapsed);
        AchievementTriggers.UnlockCrossyRoad();

        if (IsRoadblock)
        {
            WinRoadblock(data);
            return;
        }
        if (data.isFreeplay)
        {
            int packLevel = QuickplayMediator.GetPackLevel(data.map, data.quest, data.level);
            GameStateController.UpdateQpStarCount(data.map, packLevel, stars);
            GameStateController.UpdateQpMovesCount(data.map, packLevel, _movesUsed);
            PopupMachine.Spawn(new WinPopup(data, completion, 0f));
            return;
        }

        float previousScore = GameStateController.RetrieveUserScore(data);
        GameStateController.UpdateUserScore(data, score);
        GameStateController.UpdateUserStarCount(data.map, data.quest, data.level, stars);
        GameStateController.UpdateVirtualGoods(GameStateController.VirtualGoodType.Life, 1);
        LevelAnalytics.SaveLevelComplete(GridLoader.levelLoaded, _elapsed, score, _movesUsed, stars);
        if (stars >= 3)
            AchievementTriggers.ProgressThreeStarsEarned();
        AchievementTriggers.StarCountChecks(GameStateController.RetrieveUserTotalStarCount());
        AchievementTriggers.LevelCountCheck();
        PopupMachine.Spawn(new WinPopup(data, completion, previousScore));
    }

    /// <summary>
    /// A roadblock puzzle won counts as one of the roadblock's passes (as a friend's ticket does);
    /// with every pass in, the roadblock is completed. Replays of a completed roadblock count
    /// nothing.
    /// </summary>
    private void WinRoadblock(LevelData data)
    {
        _goblinTimer.GoblinFall();
        GameStateController.UpdateVirtualGoods(GameStateController.VirtualGoodType.Life, 1);
        if (GameStateController.GameState.RoadblocksCompleted <= data.map)
        {
            GameStateController.UpdateCompletedQuests(null);
            GameStateController.SetGateTimer(true, null);
            GameStateController.UpdateFriendIDs("Quest", null);
            if (GameStateController.GameState.RbFriendIDs.Count >= StorageMediator.LevelsPerRoadblock)
            {
                GameStateController.UpdateCompletedRoadblocks(null);
                GameStateController.ClearRoadblockProgress(null);
            }
        }
        PopupMachine.Spawn(new RoadblockWinPopup(() => LevelEndNavigation.MapReturn(data, false)));
    }

    /// <summary>
    /// Out of moves: the lose popup (or the roadblock's) offers more moves, a retry or the map.
    /// </summary>
    private void LoseLevel()
    {
        LevelAnalytics.SaveFail(GridLoader.levelLoaded);
        if (IsRoadblock)
        {
            HaltGoblinTimer();
            PopupMachine.Spawn(new RoadblockLosePopup(CurrentLevel));
        }
        else
            PopupMachine.Spawn(new LosePopup(CurrentLevel));
    }

    private int StarsFor(float fill)
    {
        int stars = 0;
        for (int i = 0; i < _starFractions.Length; i++)
        {
            if (fill >= _starFractions[i] - 0.0001f)
                stars++;
        }
        return stars;
    }

    #endregion

    private static List<T> FindNodes<T>() where T : class, IGridElement
    {
        List<T> nodes = new List<T>();
        foreach (GridElement cell in FindCells<T>())
            nodes.Add(cell.node as T);
        return nodes;
    }

    private static List<GridElement> FindCells<T>() where T : class, IGridElement
    {
        List<GridElement> cells = new List<GridElement>();
        for (int y = 0; y < Grid.GridSize.y; y++)
        {
            for (int x = 0; x < Grid.GridSize.x; x++)
            {
                GridElement cell = Grid.Get(x, y);
                if (cell.node is T)
                    cells.Add(cell);
            }
        }
        return cells;
    }
}
