using UnityEngine;

/// <summary>
/// Lays a ground tile behind every board cell. The tiles have no collider, so touches still reach
/// the cells, and they go when the builder does.
/// </summary>
public class BackgroundBuilder : MonoBehaviour
{
    private static BackgroundBuilder _instance;

    public static BackgroundBuilder Instance
    {
        get
        {
            if (_instance != null)
                return _instance;
            _instance = FindObjectOfType(typeof(BackgroundBuilder)) as BackgroundBuilder;
            return _instance;
        }
    }

    [SerializeField]
    private GameObject _tilePrefab;

    /// <summary>
    /// How far behind the cells the tiles sit.
    /// </summary>
    [SerializeField]
    private float _depth = 0.5f;

    private Transform _tileRoot;

    public void BuildBackgroundGrid(GridElement[] grid)
    {
        ClearBackground();
        _tileRoot = new GameObject("GridBackground").transform;
        for (int i = 0; i < grid.Length; i++)
        {
            Vector3 position = grid[i].transform.position + new Vector3(0f, 0f, _depth);
            GameObject tile = Instantiate(_tilePrefab, position, Quaternion.identity);
            tile.transform.parent = _tileRoot;
        }
    }

    private void ClearBackground()
    {
        if (_tileRoot != null)
            Destroy(_tileRoot.gameObject);
        _tileRoot = null;
    }

    private void OnDestroy()
    {
        ClearBackground();
    }
}
