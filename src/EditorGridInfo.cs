using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One line of the level being edited: its start, its end points and the solution path between them, in order.
/// </summary>
public class EditorLine
{
    public EditorGridSquare startPoint;
    public List<EditorGridSquare> endPoints = new List<EditorGridSquare>();
    public List<EditorGridSquare> path = new List<EditorGridSquare>();
}

/// <summary>
/// The level editor's model of the grid: the lines with their start, end and solution path, the bridges and the
/// collectables, kept on the EditorGridSquare of each cell. A square's lineId is the index of its line in Lines, -99
/// when no line owns it; a bridge belongs to no line, so two paths may cross it. Squares are coloured by their line,
/// the line being edited (globalIndex) brighter than the others.
/// </summary>
public class EditorGridInfo : MonoBehaviour
{
    public const int _FREE = -99;

    public int globalIndex;
    public Sprite blankSprite;
    public List<EditorLine> Lines = new List<EditorLine>();

    private EditorGridSquare[] _squares = new EditorGridSquare[0];
    private bool _showHelpers;
    private bool _showAllLines;

    private static readonly Color32[] _lineColours =
    {
        new Color32(231, 76, 60, 255), new Color32(52, 152, 219, 255), new Color32(46, 204, 113, 255),
        new Color32(241, 196, 15, 255), new Color32(155, 89, 182, 255), new Color32(230, 126, 34, 255)
    };
    private static readonly Color32 _bridgeColour = new Color32(127, 127, 127, 255);
    private static readonly Color32 _helperColour = new Color32(255, 255, 255, 255);

    /// <summary>
    /// Gives every cell of the grid just built its EditorGridSquare, blank, and starts with no lines.
    /// </summary>
    public void InitialiseGrid()
    {
        Lines = new List<EditorLine>();
        globalIndex = 0;
        _squares = new EditorGridSquare[Grid.GridSize.x * Grid.GridSize.y];
        for (int y = 0; y < Grid.GridSize.y; y++)
        {
            for (int x = 0; x < Grid.GridSize.x; x++)
            {
                EditorGridSquare square = Grid.Get(x, y).gameObject.AddComponent<EditorGridSquare>();
                square.Init(new IntVector2(x, y), this);
                _squares[y * Grid.GridSize.x + x] = square;
            }
        }
    }

    /// <summary>
    /// Rebuilds a saved level's lines on the grid: a cell in the middle of two lines is a bridge, the first cell of a
    /// line its start and the last its end.
    /// </summary>
    public void BuildExistingGrid(PuzzleData puzzle)
    {
        Dictionary<IntVector2, int> passes = new Dictionary<IntVector2, int>();
        foreach (List<IntVector2> line in puzzle.lineData)
        {
            for (int j = 1; j < line.Count - 1; j++)
                passes[line[j]] = passes.ContainsKey(line[j]) ? passes[line[j]] + 1 : 1;
        }
        foreach (KeyValuePair<IntVector2, int> pass in passes)
        {
            if (pass.Value > 1)
                AddBridgPoint(Square(pass.Key));
        }

        foreach (List<IntVector2> line in puzzle.lineData)
        {
            AddLine();
            AddStartPoint(Square(line[0]));
            for (int j = 1; j < line.Count - 1; j++)
                AddSolutionPath(Square(line[j]), true);
            AddEndPoint(Square(line[line.Count - 1]));
        }

        if (puzzle.collectionItems != null)
        {
            foreach (CollectionItem item in puzzle.collectionItems)
                AddCollectionPoint(Square(item.position));
        }
    }

    /// <summary>
    /// Starts a new line and makes it the one being edited.
    /// </summary>
    public void AddLine()
    {
        Lines.Add(new EditorLine());
        globalIndex = Lines.Count - 1;
        Debug.Log("EditorGridInfo - Added line " + globalIndex);
        UpdateBackground();
    }

    /// <summary>
    /// Clears the line's squares and removes it; the lines after it move down one index, and a home it shared stays
    /// with the other line.
    /// </summary>
    public void DeleteLine(int index)
    {
        if (index < 0 || index >= Lines.Count)
            return;
        foreach (EditorGridSquare square in _squares)
        {
            if (square.isMultiEnd && (square.lineId == index || square.secondaryLineId == index))
                ReleaseEnd(square, index);
            else if (square.lineId == index)
                square.ResetSquare();

            if (square.lineId > index)
                square.lineId--;
            if (square.isMultiEnd && square.secondaryLineId > index)
                square.secondaryLineId--;
        }
        Lines.RemoveAt(index);
        globalIndex = Mathf.Max(0, Lines.Count - 1);
        Debug.Log("EditorGridInfo - Deleted line " + index + ", " + Lines.Count + " left");
        UpdateBackground();
    }

    /// <summary>
    /// Shows the squares the current line's path can take next.
    /// </summary>
    public void PossibleSquares()
    {
        SetSolutionHelpers(true);
    }

    /// <summary>
    /// Clears the current line's path, leaving its start, its end and the bridges it crossed.
    /// </summary>
    public void ClearSolutionPath()
    {
        if (globalIndex >= Lines.Count)
            return;
        foreach (EditorGridSquare square in Lines[globalIndex].path)
        {
            if (!square.isBridge)
                square.ResetSquare();
        }
        Lines[globalIndex].path.Clear();
        UpdateBackground();
    }

    public void SetSolutionHelpers(bool show)
    {
        _showHelpers = show;
        UpdateBackground();
    }

    /// <summary>
    /// Shows every line at full strength, or the current one brighter than the rest.
    /// </summary>
    public void ToggleActiveLines()
    {
        _showAllLines = !_showAllLines;
        UpdateBackground();
    }

    /// <summary>
    /// Colours every square: free squares faint, bridges grey, the squares the path can take next (while the helpers
    /// show) white, and line squares in their line's colour.
    /// </summary>
    public void UpdateBackground()
    {
        foreach (EditorGridSquare square in _squares)
        {
            Color32 colour = new Color32(255, 255, 255, 100);
            if (_showHelpers && IsNextStep(square))
                colour = _helperColour;
            else if (square.isBridge)
                colour = _bridgeColour;
            else if (square.lineId != _FREE)
            {
                colour = _lineColours[square.lineId % _lineColours.Length];
                bool current = square.lineId == globalIndex || (square.isMultiEnd && square.secondaryLineId == globalIndex);
                colour.a = (byte)(square.isStart || square.isEnd || square.isCollectable ? 255 : 170);
                if (!current && !_showAllLines)
                    colour.a /= 3;
            }
            square.sprite.color = colour;
        }
    }

    /// <summary>
    /// Moves the current line's start to the square; the path from the old start goes with it.
    /// </summary>
    public void AddStartPoint(EditorGridSquare square)
    {
        EditorLine line = Lines[globalIndex];
        if (line.startPoint != null)
        {
            ClearSolutionPath();
            line.startPoint.ResetSquare();
        }
        square.isStart = true;
        square.lineId = globalIndex;
        line.startPoint = square;
        Debug.Log("EditorGridInfo - Start of line " + globalIndex + " at " + square.gridPosition.x + "," + square.gridPosition.y);
        UpdateBackground();
    }

    /// <summary>
    /// Adds an end point to the current line. Another line's end becomes a home the two lines share.
    /// </summary>
    public void AddEndPoint(EditorGridSquare square)
    {
        EditorLine line = Lines[globalIndex];
        if (line.endPoints.Contains(square))
            return;
        if (square.isEnd)
        {
            square.isMultiEnd = true;
            square.secondaryLineId = globalIndex;
        }
        else
        {
            square.isEnd = true;
            square.lineId = globalIndex;
        }
        line.endPoints.Add(square);
        Debug.Log("EditorGridInfo - End of line " + globalIndex + " at " + square.gridPosition.x + "," + square.gridPosition.y);
        UpdateBackground();
    }

    public void AddCollectionPoint(EditorGridSquare square)
    {
        square.isCollectable = true;
        Debug.Log("EditorGridInfo - Collectable of line " + square.lineId + " at " + square.gridPosition.x + "," + square.gridPosition.y);
        UpdateBackground();
    }

    public void AddBridgPoint(EditorGridSquare square)
    {
        square.isBridge = true;
        Debug.Log("EditorGridInfo - Bridge at " + square.gridPosition.x + "," + square.gridPosition.y);
        UpdateBackground();
    }

    /// <summary>
    /// Extends the current line's path by the square when it is free and next to the path's last square (or the
    /// start); rebuilding a saved level adds it without those checks.
    /// </summary>
    public void AddSolutionPath(EditorGridSquare square, bool rebuild)
    {
        if (!rebuild && !IsNextStep(square))
            return;
        Lines[globalIndex].path.Add(square);
        if (!square.isBridge)
            square.lineId = globalIndex;
        UpdateBackground();
    }

    /// <summary>
    /// The line that owns the square, or -99 when none does.
    /// </summary>
    public int CheckOccupiedSpot(EditorGridSquare square)
    {
        return square.lineId;
    }

    /// <summary>
    /// -99 when an end point may go on the square: free, or the single end of a line; else the line that owns it.
    /// </summary>
    public int CheckOccupiedPath(EditorGridSquare square)
    {
        return square.isEnd && !square.isMultiEnd ? _FREE : square.lineId;
    }

    /// <summary>
    /// True when the current line has more than one end point.
    /// </summary>
    public bool CheckIfMultiEnd()
    {
        return globalIndex < Lines.Count && Lines[globalIndex].endPoints.Count > 1;
    }

    /// <summary>
    /// Keeps only the current line's newest end point.
    /// </summary>
    public void CleanEndPoints()
    {
        List<EditorGridSquare> ends = Lines[globalIndex].endPoints;
        while (ends.Count > 1)
        {
            ReleaseEnd(ends[0], globalIndex);
            ends.RemoveAt(0);
        }
        UpdateBackground();
    }

    /// <summary>
    /// True on a line's start or end.
    /// </summary>
    public bool CheckCriticalPoint(EditorGridSquare square)
    {
        return square.isStart || square.isEnd;
    }

    private EditorGridSquare Square(IntVector2 position)
    {
        return _squares[position.y * Grid.GridSize.x + position.x];
    }

    /// <summary>
    /// Whether the current line's path can take the square next: free or a bridge, not on the path yet, and beside
    /// the path's last square, or the start while the path is empty.
    /// </summary>
    private bool IsNextStep(EditorGridSquare square)
    {
        if (globalIndex >= Lines.Count || square.lineId != _FREE)
            return false;
        EditorLine line = Lines[globalIndex];
        EditorGridSquare last = line.path.Count > 0 ? line.path[line.path.Count - 1] : line.startPoint;
        if (last == null || line.path.Contains(square))
            return false;
        return Mathf.Abs(last.gridPosition.x - square.gridPosition.x) + Mathf.Abs(last.gridPosition.y - square.gridPosition.y) == 1;
    }

    /// <summary>
    /// Takes the line off an end square: a shared home stays with the other line, any other end is cleared.
    /// </summary>
    private void ReleaseEnd(EditorGridSquare square, int line)
    {
        if (!square.isMultiEnd)
        {
            square.ResetSquare();
            return;
        }
        if (square.lineId == line)
            square.lineId = square.secondaryLineId;
        square.secondaryLineId = _FREE;
        square.isMultiEnd = false;
    }
}
