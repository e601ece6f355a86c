using UnityEngine;

/// <summary>
/// A crossing that carries one line across (slot 0, over the bridge) and one line along (slot 1,
/// underneath). A line enters from a side and must leave straight on. The slot a call concerns
/// follows from the neighbour it is given; calls given the bridge itself keep the last slot named.
/// </summary>
public class GridBridgeElement : GridNode
{
    private const int _HORIZONTAL = 0;
    private const int _VERTICAL = 1;

    public SpriteRenderer bridgeSprite;
    public SpriteRenderer horizontalSprite;

    private int _slot;
    private readonly int[] _lastLineIds = { -1, -1 };
    private readonly int[] _spriteIds = new int[2];

    protected override int Slots { get { return 2; } }

    /// <summary>
    /// The slot the element would use: the axis it lies on, or for a tile further away the slot
    /// holding its line.
    /// </summary>
    private int SlotFor(GridElement element)
    {
        if (element == null || IsSelf(element))
            return _slot;
        for (int i = 0; i < Slots; i++)
        {
            if (TileInputs[i] == element || TileOutputs[i] == element)
                return i;
        }
        if (IsAdjacent(element))
            return element.node.GridPosition.y == GridPosition.y ? _HORIZONTAL : _VERTICAL;
        int line = LineOf(element);
        if (LineIds[_VERTICAL] == line && LineIds[_HORIZONTAL] != line)
            return _VERTICAL;
        return _HORIZONTAL;
    }

    private int Select(GridElement element)
    {
        _slot = SlotFor(element);
        return _slot;
    }

    private bool Filled(int slot)
    {
        return TileInputs[slot] != null;
    }

    public override void Init()
    {
        base.Init();
        if (bridgeSprite != null)
            bridgeSprite.sprite = GridSprites.Instance.GetGlobalSprite(1);
        UpdateGraphic();
    }

    /// <summary>
    /// The slot of a line ending on the bridge, or -1; the one across wins if both do.
    /// </summary>
    private int HeadSlot()
    {
        for (int i = 0; i < Slots; i++)
        {
            if (Filled(i) && TileOutputs[i] == null)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// A line ending on the bridge can be taken up from here.
    /// </summary>
    public override bool CheckSourcePointReset(GridElement element)
    {
        int head = HeadSlot();
        if (head < 0)
            return false;
        _slot = head;
        return true;
    }

    public override bool CheckValidInput(GridElement element)
    {
        return HeadSlot() < 0;
    }

    public override bool CheckContinuePolling(GridElement element)
    {
        Polled = element;
        Select(element);
        return false;
    }

    public override bool CheckSelfCollision(GridElement element)
    {
        int slot = Select(element);
        return Filled(slot) && LineIds[slot] == LineOf(element) && (!IsSelf(element) || TileOutputs[slot] != null);
    }

    public override bool CheckOtherCollision(GridElement element)
    {
        int slot = Select(element);
        return Filled(slot) && !IsSelf(element) && LineIds[slot] != LineOf(element);
    }

    public override bool ContinueMoveCompletion()
    {
        return IsAdjacent(Polled) && !Filled(SlotFor(Polled));
    }

    /// <summary>
    /// A line on the bridge may only go on straight, away from where it came in.
    /// </summary>
    public override bool LeftTileLogic(GridElement element)
    {
        if (IsSelf(element))
            return false;
        int slot = ActiveSlot();
        GridElement input = TileInputs[slot];
        if (input == null)
            return false;
        IntVector2 target = element.node.GridPosition;
        // The first step toward a distant tile is along x, as GridInput walks it.
        bool horizontalStep = target.x != GridPosition.x;
        if (horizontalStep != (slot == _HORIZONTAL))
            return true;
        IntVector2 from = input.node.GridPosition;
        int stepSign = horizontalStep ? (int)Mathf.Sign(target.x - GridPosition.x) : (int)Mathf.Sign(target.y - GridPosition.y);
        int inputSign = horizontalStep ? (int)Mathf.Sign(from.x - GridPosition.x) : (int)Mathf.Sign(from.y - GridPosition.y);
        return stepSign == inputSign;
    }

    /// <summary>
    /// The slot whose line is being traced, else the last one named.
    /// </summary>
    private int ActiveSlot()
    {
        int active = GridInput.Instance.activeLineId;
        for (int i = 0; i < Slots; i++)
        {
            if (Filled(i) && LineIds[i] == active && TileOutputs[i] == null)
                return i;
        }
        return _slot;
    }

    public override void EnterElement(GridElement element)
    {
        int slot = Select(element);
        TileInputs[slot] = element;
        TileOutputs[slot] = null;
        _spriteIds[slot] = element.node.SpriteId;
        _lastLineIds[slot] = LineOf(element);
        LineIds[slot] = _lastLineIds[slot];
        UpdateGraphic();
    }

    public override void ExitElement(GridElement element, GridElement lastElement)
    {
        _slot = ActiveSlot();
        TileOutputs[_slot] = element;
        UpdateGraphic();
    }

    public override void BacktrackElement(GridElement element)
    {
        int slot = Select(element);
        TileInputs[slot] = null;
        TileOutputs[slot] = null;
        LineIds[slot] = -1;
        UpdateGraphic();
    }

    public override bool CheckBacktrackContinuation()
    {
        return Filled(_HORIZONTAL) || Filled(_VERTICAL);
    }

    public override void ResetElement()
    {
        for (int i = 0; i < Slots; i++)
        {
            TileInputs[i] = null;
            TileOutputs[i] = null;
            LineIds[i] = -1;
        }
        UpdateGraphic();
    }

    public override GridElement GetTileInput(GridElement element)
    {
        return TileInputs[Select(element)];
    }

    public override GridElement GetTileOutput(GridElement element)
    {
        return TileOutputs[Select(element)];
    }

    /// <summary>
    /// Reconnects the slot last named after a cut; it rejoins the line it was on.
    /// </summary>
    public override void SetInput(GridElement element)
    {
        TileInputs[_slot] = element;
        LineIds[_slot] = element != null ? _lastLineIds[_slot] : -1;
    }

    public override void ClearInput()
    {
        TileInputs[_slot] = null;
        LineIds[_slot] = -1;
    }

    public override void ClearOutput(GridElement element)
    {
        base.ClearOutput(element);
        UpdateGraphic();
    }

    public override int GetCurrentLineID()
    {
        return _lastLineIds[_slot];
    }

    public override int SpriteId
    {
        get { return _spriteIds[_slot]; }
        set { _spriteIds[_slot] = value; }
    }

    public override void UpdateGraphic()
    {
        if (horizontalSprite != null)
        {
            if (!Filled(_HORIZONTAL))
                horizontalSprite.sprite = null;
            else if (TileOutputs[_HORIZONTAL] != null)
                horizontalSprite.sprite = GridSprites.Instance.GetSprite(_spriteIds[_HORIZONTAL], SpriteDefinitions.SpriteTypes.BridgeHorizontalComplete);
            else
                horizontalSprite.sprite = GridSprites.Instance.GetSprite(_spriteIds[_HORIZONTAL], DirectionOf(TileInputs[_HORIZONTAL]) == PathObject.TilePosition.Left
                    ? SpriteDefinitions.SpriteTypes.BridgeProgressLeft : SpriteDefinitions.SpriteTypes.BridgeProgressRight);
        }
        if (Sprite != null)
        {
            if (!Filled(_VERTICAL))
                Sprite.sprite = BlankSprite();
            else if (TileOutputs[_VERTICAL] != null)
                Sprite.sprite = GridSprites.Instance.GetSprite(_spriteIds[_VERTICAL], SpriteDefinitions.SpriteTypes.Vertical);
            else
                Sprite.sprite = GridSprites.Instance.GetSprite(_spriteIds[_VERTICAL], ProgressType(DirectionOf(TileInputs[_VERTICAL])));
        }
    }

    public override bool VerifyPointCompletion()
    {
        return Filled(_HORIZONTAL) || Filled(_VERTICAL);
    }
}
