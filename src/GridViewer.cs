/*
 * Draws a PuzzleData onto a grid of GridElement cells built by the Grid component. Loadlevel walks
 * each line's cells and finds which direction the path enters and leaves from the previous and
 * next cell. It then sets the sprite type for that pair on the cell. In advanced mode a cell
 * already drawn is not overwritten: line ends meeting there get a combined end sprite, and a line
 * crossing a straight segment gets a two-layer bridge. The renderers drawn are kept so TogglePath
 * can fade the paths while endpoints stay visible.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class GridViewer : MonoBehaviour
{
    /// <summary>
    /// Cells in the flat order of TranslateIndex, rebuilt only when Loadlevel needs a new grid.
    /// </summary>
    GridElement[] grid;
    public Grid gridCreator;
    public static GridViewer Instance;
    int gridWidth;
    bool showPaths = true;
    PuzzleData loadedPuzzle;
    bool _advancedRender;
    /// <summary>
    /// Bridge roots made by CreateBridge; destroying one also removes its top child.
    /// </summary>
    List<GameObject> bridges = new List<GameObject>();

    public int[] pickUps;

    /// <summary>
    /// The last sprite type and line id drawn in each cell during the current load, used to spot
    /// cells shared by two lines.
    /// </summary>
    SpritePoint[] sprites;

    /// <summary>
    /// Renderers that FadePath changes; filled only in advanced mode, and line endpoints are left
    /// out.
    /// </summary>
    List<SpriteRenderer> renderers;

    bool vis = true;
    // Use this for initialization
    void Awake()
    {
        Instance = this;
        GridSprites.Instance.InitialiseSprites(new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8 });
    }

    public void Loadlevel(PuzzleData puzzle, List<int> blockedPoints = null, bool advanced = false)
    {
        loadedPuzzle = puzzle;
        _advancedRender = advanced;
        // The advanced view always rebuilds the grid, since the next puzzle may be a different
        // size; the plain path reuses it and only clears the sprites. Either way the last puzzle's
        // bridges go.
        if (grid != null && advanced)
        {
            ClearGrid();
            for (int i = 0; i < grid.Length; i++)
            {
                Destroy(grid[i].gameObject);
            }
            grid = null;
        }
        if (grid == null)
        {
            Puzzle.Instance.InitPuzzle(puzzle, puzzle.lineData.Count, puzzle.moves, puzzle.gridSize.x * puzzle.gridSize.y, false);
            grid = gridCreator.Init(puzzle.gridSize);
            gridCreator.SetCameraSize(puzzle.gridSize);
            gridWidth = puzzle.gridSize.x;
            // Pickup counts, one per line; AddPickupPoints indexes this by line.
            pickUps = new int[puzzle.lineData.Count];
        }
        else
        {
            ClearGrid();
        }
        if (advanced)
        {
            renderers = new List<SpriteRenderer>();
        }

        // Reset on each load, so overlap checks only see this puzzle's lines.
        sprites = new SpritePoint[puzzle.gridSize.x * puzzle.gridSize.y];
        for (int i = 0; i < puzzle.lineData.Count; i++)
        {
            for (int j = 0; j < puzzle.lineData[i].Count; j++)
            {
                IntVector2 current = puzzle.lineData[i][j];
                // Line ends get (-1,-1) as a missing neighbour, which FindRelDirection reports as
                // Unset.
                IntVector2 prev = j > 0 ? puzzle.lineData[i][j - 1] : new IntVector2(-1, -1);
                IntVector2 next = j < puzzle.lineData[i].Count - 1 ? puzzle.lineData[i][j + 1] : new IntVector2(-1, -1);

                SetSprite(current, prev, next, puzzle.spriteIds[i]);
            }
        }

        for (int i = 0; i < puzzle.collectionItems.Count; i++)
        {
            // Drawn after the lines, so an item replaces the path sprite on its cell.
            grid[TranslateIndex(puzzle.collectionItems[i].position, gridWidth)].node.Sprite.sprite = GridSprites.Instance.GetSprite(puzzle.collectionItems[i].id, SpriteDefinitions.SpriteTypes.CollectionItem);
        }

        if (blockedPoints != null)
        {
            LoadBrambles(blockedPoints);
        }
    }

    void ClearGrid()
    {
        // Every cell goes back to the blank sprite. The bridges are destroyed too, since they are
        // separate objects that a sprite reset would leave in place.
        for (int i = 0; i < grid.Length; i++)
        {
            grid[i].node.Sprite.sprite = gridCreator.blankSprite;
        }

        for (int i = 0; i < bridges.Count; i++)
        {
            Destroy(bridges[i]);
        }
        bridges = new List<GameObject>();
    }

    public void LoadBrambles(List<int> blockedPoints)
    {
        for (int i = 0; i < blockedPoints.Count; i++)
        {
            grid[blockedPoints[i]].node.Sprite.sprite = GridSprites.Instance.GetGlobalSprite(0);
        }
    }

    public void SavePuzzle()
    {
        // Both steps rewrite fields of loadedPuzzle itself, so the PuzzleData given to Loadlevel
        // carries the new pickups and sprite ids after saving.
        AddPickupPoints();
        AddSpriteIds();
        string savePath = Application.dataPath + "/DevTools/ProceduralGenerator/GeneratedLevels";

        int number = 15;
        byte[] bytes = FileIO.Serialize(loadedPuzzle, false);
        FileIO.WriteToDisk(bytes, "level" + number + ".bytes", savePath + "/");
    }

    private void AddPickupPoints()
    {
        List<CollectionItem> items = new List<CollectionItem>();
        for (int i = 0; i < loadedPuzzle.lineData.Count; i++)
        {
            if (pickUps[i] == 0)
            {
                continue;
            }

            List<int> points = new List<int>();
            while (points.Count < pickUps[i])
            {
                // Random.Range with int bounds excludes the upper one, so for a five-cell line the
                // picks come from indices 1 to 3, never the two ends.
                int index = Random.Range(1, loadedPuzzle.lineData[i].Count - 1);
                int guard = 0;
                // Up to ten rerolls look for an unused index. If all ten hit used ones, the line's
                // target in pickUps drops by one, which ends the loop when too few free cells
                // remain.
                while (points.Contains(index) && guard < 10)
                {
                    index = Random.Range(1, loadedPuzzle.lineData[i].Count - 1);
                    guard++;
                }
                if (guard < 10)
                {
                    // The item's id is the line index, the same id AddSpriteIds gives that line.
                    items.Add(new CollectionItem() { id = i, position = loadedPuzzle.lineData[i][index] });
                    points.Add(index);
                }
                else
                {
                    pickUps[i]--;
                }
            }
        }

        // Replaces any items the puzzle already had.
        loadedPuzzle.collectionItems = items;
    }

    void AddSpriteIds()
    {
        List<int> spriteIds = new List<int>();
        for (int i = 0; i < loadedPuzzle.lineData.Count; i++)
        {
            // Three lines give sprite ids 0, 1, 2.
            spriteIds.Add(i);
        }
        loadedPuzzle.spriteIds = spriteIds;
    }

    void SetSprite(IntVector2 current, IntVector2 previous, IntVector2 next, int id)
    {
        Direction prevDir = FindRelDirection(current, previous);
        Direction nextDir = FindRelDirection(current, next);

        SpriteDefinitions.SpriteTypes spriteType = SelectSprite(prevDir, nextDir);
        int index = TranslateIndex(current, gridWidth);
        // A cell already drawn in this load is shared. Anything but a straight Horizontal or
        // Vertical segment there is merged with the new point by FindMultiSprite. A straight
        // segment is crossed with a bridge.
        if (_advancedRender && sprites[index] != null)
        {
            if (sprites[index].type != SpriteDefinitions.SpriteTypes.Horizontal && sprites[index].type != SpriteDefinitions.SpriteTypes.Vertical)
            {
                grid[index].node.Sprite.sprite = FindMultiSprite(sprites[index], new SpritePoint(spriteType, id));
            }
            else
            {
                CreateBridge(sprites[index], new SpritePoint(spriteType, id), index);
            }
        }
        else
        {
            //save renderer
            if (_advancedRender && spriteType != SpriteDefinitions.SpriteTypes.StartDown && spriteType != SpriteDefinitions.SpriteTypes.StartUp && spriteType != SpriteDefinitions.SpriteTypes.StartRight && spriteType != SpriteDefinitions.SpriteTypes.StartLeft)
            {
                // Start sprites are not added, so fading hides the paths but leaves the endpoints
                // shown.
                renderers.Add(grid[index].node.Sprite);
            }
            grid[index].node.Sprite.sprite = GridSprites.Instance.GetSprite(id, spriteType);
        }
        // Recorded after drawing, so the next line to reach this cell sees the newest type; after
        // a merge or bridge that is the new point's type.
        sprites[index] = new SpritePoint(spriteType, id);
    }

    Sprite FindMultiSprite(SpritePoint last, SpritePoint newPoint)
    {
        Debug.Log(string.Format("last: {0}  new: {1}  id: {2}", last.type, newPoint.type, newPoint.id));
        SpriteDefinitions.SpriteTypes type;
        // Each pair of end types, in either order, maps to one combined end sprite; for example,
        // StartUp with StartLeft gives EndUpLeft. Any pair not listed, such as one with a corner,
        // falls to EndDownRight.
        if ((last.type == SpriteDefinitions.SpriteTypes.StartUp && newPoint.type == SpriteDefinitions.SpriteTypes.StartLeft) || (last.type == SpriteDefinitions.SpriteTypes.StartLeft && newPoint.type == SpriteDefinitions.SpriteTypes.StartUp))
        {
            type = SpriteDefinitions.SpriteTypes.EndUpLeft;
        }
        else if ((last.type == SpriteDefinitions.SpriteTypes.StartUp && newPoint.type == SpriteDefinitions.SpriteTypes.StartRight) || (last.type == SpriteDefinitions.SpriteTypes.StartRight && newPoint.type == SpriteDefinitions.SpriteTypes.StartUp))
        {
            type = SpriteDefinitions.SpriteTypes.EndUpRight;
        }
        else if ((last.type == SpriteDefinitions.SpriteTypes.StartUp && newPoint.type == SpriteDefinitions.SpriteTypes.StartDown) || (last.type == SpriteDefinitions.SpriteTypes.StartDown && newPoint.type == SpriteDefinitions.SpriteTypes.StartUp))
        {
            type = SpriteDefinitions.SpriteTypes.EndUpDown;
        }
        else if ((last.type == SpriteDefinitions.SpriteTypes.StartRight && newPoint.type == SpriteDefinitions.SpriteTypes.StartLeft) || (last.type == SpriteDefinitions.SpriteTypes.StartLeft && newPoint.type == SpriteDefinitions.SpriteTypes.StartRight))
        {
            type = SpriteDefinitions.SpriteTypes.EndRightLeft;
        }
        else if ((last.type == SpriteDefinitions.SpriteTypes.StartDown && newPoint.type == SpriteDefinitions.SpriteTypes.StartLeft) || (last.type == SpriteDefinitions.SpriteTypes.StartLeft && newPoint.type == SpriteDefinitions.SpriteTypes.StartDown))
        {
            type = SpriteDefinitions.SpriteTypes.EndDownLeft;
        }
        else
        {
            type = SpriteDefinitions.SpriteTypes.EndDownRight;
        }

        // Drawn in the colour of the line that reached the cell first.
        return GridSprites.Instance.GetSprite(last.id, type);
    }

    void CreateBridge(SpritePoint lastPoint, SpritePoint newPoint, int index)
    {
        //Create two underlying sprites
        GameObject bottomBridge = Instantiate(grid[index].gameObject);
        bottomBridge.transform.position = grid[index].transform.position;
        // Both copies start at the cell's position; the bottom copy is then 0.1 and the top copy
        // 0.2 lower on z than the cell, so the three sit at distinct depths.
        bottomBridge.transform.position -= new Vector3(0, 0, 0.1f);
        bottomBridge.GetComponent<SpriteRenderer>().sprite = GridSprites.Instance.GetGlobalSprite(1);

        GameObject topBridge = Instantiate(grid[index].gameObject);
        topBridge.transform.position = grid[index].transform.position;
        topBridge.transform.position -= new Vector3(0, 0, 0.2f);
        // Parenting the top copy to the bottom one lets ClearGrid remove both by destroying the
        // root kept in bridges.
        topBridge.transform.parent = bottomBridge.transform;

        bridges.Add(bottomBridge);

        // The horizontal piece always goes on top. Over an existing Vertical, the new line becomes
        // the top piece. Over an existing Horizontal, the old line moves to the top piece and the
        // cell redraws the new line as Vertical.
        if (lastPoint.type == SpriteDefinitions.SpriteTypes.Vertical)
        {
            topBridge.GetComponent<SpriteRenderer>().sprite = GridSprites.Instance.GetSprite(newPoint.id, SpriteDefinitions.SpriteTypes.BridgeHorizontalComplete);
        }
        else
        {
            topBridge.GetComponent<SpriteRenderer>().sprite = GridSprites.Instance.GetSprite(lastPoint.id, SpriteDefinitions.SpriteTypes.BridgeHorizontalComplete);
            grid[index].node.Sprite.sprite = GridSprites.Instance.GetSprite(newPoint.id, SpriteDefinitions.SpriteTypes.Vertical);
        }

        // Both the cell and the top piece fade with the paths.
        renderers.Add(grid[index].node.Sprite);
        renderers.Add(topBridge.GetComponent<SpriteRenderer>());
    }

    Direction FindRelDirection(IntVector2 current, IntVector2 adjacent)
    {
        // x is tested before y, so a neighbour in another column counts as Left or Right. A
        // smaller y is Down: (2,1) next to (2,2) is Down. The sentinel and a neighbour on the same
        // cell give Unset.
        if (adjacent.x < 0)
        {
            return Direction.Unset;
        }
        else if (adjacent.x > current.x)
        {
            return Direction.Right;
        }
        else if (adjacent.x < current.x)
        {
            return Direction.Left;
        }
        else if (adjacent.y < current.y)
        {
            return Direction.Down;
        }
        else if (adjacent.y > current.y)
        {
            return Direction.Up;
        }
        else
        {
            return Direction.Unset;
        }
    }

    enum Direction { Unset, Up, Right, Down, Left }

    class SpritePoint
    {
        public SpriteDefinitions.SpriteTypes type;
        public int id;
        public SpritePoint(SpriteDefinitions.SpriteTypes type, int id)
        {
            this.type = type;
            this.id = id;
        }
    }

    SpriteDefinitions.SpriteTypes SelectSprite(Direction prev, Direction next)
    {
        // With showPaths false every cell gets the Source sprite.
        if (!showPaths)
        {
            return SpriteDefinitions.SpriteTypes.Source;
        }
        else if ((prev == Direction.Left && next == Direction.Right) || (prev == Direction.Right && next == Direction.Left))
        {
            return SpriteDefinitions.SpriteTypes.Horizontal;
        }
        else if ((prev == Direction.Up && next == Direction.Down) || (prev == Direction.Down && next == Direction.Up))
        {
            return SpriteDefinitions.SpriteTypes.Vertical;
        }
        else if ((prev == Direction.Left && next == Direction.Down) || (prev == Direction.Down && next == Direction.Left))
        {
            return SpriteDefinitions.SpriteTypes.TopLeft;
        }
        else if ((prev == Direction.Right && next == Direction.Down) || (prev == Direction.Down && next == Direction.Right))
        {
            return SpriteDefinitions.SpriteTypes.TopRight;
        }
        else if ((prev == Direction.Left && next == Direction.Up) || (prev == Direction.Up && next == Direction.Left))
        {
            return SpriteDefinitions.SpriteTypes.BottomLeft;
        }
        else if ((prev == Direction.Right && next == Direction.Up) || (prev == Direction.Up && next == Direction.Right))
        {
            return SpriteDefinitions.SpriteTypes.BottomRight;
        }
        else if ((prev == Direction.Unset && next == Direction.Up) || (prev == Direction.Up && next == Direction.Unset))
        {
            return SpriteDefinitions.SpriteTypes.StartDown;
        }
        else if ((prev == Direction.Unset && next == Direction.Right) || (prev == Direction.Right && next == Direction.Unset))
        {
            return SpriteDefinitions.SpriteTypes.StartRight;
        }
        else if ((prev == Direction.Unset && next == Direction.Down) || (prev == Direction.Down && next == Direction.Unset))
        {
            return SpriteDefinitions.SpriteTypes.StartUp;
        }
        else if ((prev == Direction.Unset && next == Direction.Left) || (prev == Direction.Left && next == Direction.Unset))
        {
            return SpriteDefinitions.SpriteTypes.StartLeft;
        }
        else
        {
            // Any other pair, such as a one-cell line with both neighbours Unset, gives BlankTile.
            return SpriteDefinitions.SpriteTypes.BlankTile;
        }
    }

    public void TogglePath()
    {        
        vis = !vis;
        // Showing fades alpha from 0 to 1, and hiding from 1 to 0.
        StartCoroutine(FadePath(vis ? 0 : 1, vis ? 1 : 0));
    }

    IEnumerator FadePath(float from, float to)
    {
        float startTime = Time.time, totalTime = 0.5f, percent = 0;
        Color c = Color.white;
        while (percent < 1)
        {
            // percent passes 1 on the last frame, and Mathf.Lerp clamps it, so the final alpha is
            // exactly the target. The colour is set to white each frame, which replaces any tint
            // on these renderers.
            percent = (Time.time - startTime) / totalTime;
            c.a = Mathf.Lerp(from, to, percent);
            for (int i = 0; i < renderers.Count; i++)
            {
                renderers[i].color = c;
            }
            yield return null;
        }
    }

    int TranslateIndex(IntVector2 coord, int gridWidth)
    {
        // Rows of gridWidth cells, as the grid lays them out: (2,1) on 5x5 gives 7.
        return coord.y * gridWidth + coord.x;
    }
}
