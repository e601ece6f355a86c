using UnityEngine;

/// <summary>
/// Builds the board: one cell per grid position, row 0 at the top, one unit apart and centred on
/// the origin. Cells are kept in row order (index y * width + x) and looked up statically, so only
/// one board exists at a time.
/// </summary>
public class Grid : MonoBehaviour
{
    private const string _CELL_RESOURCE = "GridElement";

    /// <summary>
    /// The sprite of a cell with nothing on it.
    /// </summary>
    public Sprite blankSprite;

    /// <summary>
    /// Room left around the board, in world units, for the game screen's bars.
    /// </summary>
    [SerializeField]
    private float _cameraMargin = 2.5f;

    private static GridElement[] _cells = new GridElement[0];
    private static IntVector2 _gridSize;
    private Transform _cellRoot;

    public static IntVector2 GridSize { get { return _gridSize; } }

    /// <summary>
    /// The cell at x,y, or null outside the board.
    /// </summary>
    public static GridElement Get(int x, int y)
    {
        if (x < 0 || y < 0 || x >= _gridSize.x || y >= _gridSize.y)
            return null;
        return _cells[y * _gridSize.x + x];
    }

    /// <summary>
    /// Replaces any board with a new one of the given size. Every cell starts as a free cell
    /// showing blankSprite.
    /// </summary>
    public GridElement[] Init(IntVector2 size)
    {
        Clear();
        _cellRoot = new GameObject("GridCells").transform;
        _gridSize = size;
        _cells = new GridElement[size.x * size.y];
        GameObject prefab = Resources.Load<GameObject>(_CELL_RESOURCE);

        for (int y = 0; y < size.y; y++)
        {
            for (int x = 0; x < size.x; x++)
            {
                Vector3 position = new Vector3(x - (size.x - 1) * 0.5f, (size.y - 1) * 0.5f - y, 0f);
                GameObject cell = Instantiate(prefab, position, Quaternion.identity);
                cell.name = "Cell_" + x + "_" + y;
                cell.transform.parent = _cellRoot;

                GridElement element = cell.GetComponent<GridElement>();
                IGridElement node = new GridEmptyElement();
                node.GridPosition = new IntVector2(x, y);
                node.Sprite = cell.GetComponent<SpriteRenderer>();
                node.SpritePos = cell.transform;
                node.Init();
                node.Sprite.sprite = blankSprite;
                element.node = node;
                _cells[y * size.x + x] = element;
            }
        }
        return _cells;
    }

    /// <summary>
    /// The same board for the level editor.
    /// </summary>
    public GridElement[] CreateEditorGrid(int width, int height)
    {
        return Init(new IntVector2(width, height));
    }

    /// <summary>
    /// Fits the board and the margin around it into the main camera's view.
    /// </summary>
    public void SetCameraSize(IntVector2 size)
    {
        Camera camera = Camera.main;
        if (camera == null)
            return;
        float halfHeight = Mathf.Max(size.x / camera.aspect, size.y) * 0.5f;
        camera.orthographicSize = halfHeight + _cameraMargin;
    }

    private void Clear()
    {
        if (_cellRoot != null)
            Destroy(_cellRoot.gameObject);
        _cellRoot = null;
        _cells = new GridElement[0];
        _gridSize = new IntVector2(0, 0);
    }

    private void OnDestroy()
    {
        Clear();
    }
}
