/*
 * Shows a tinted sprite that follows the mouse while a caller keeps it active. MoveMouseCursor
 * shows the cursor object and turns on per-frame tracking. It applies a tint by sprite id only on
 * the first call after each EndMouseCursor. EndMouseCursor hides the cursor and resets that tint
 * latch. While tracking is on, Update converts the screen mouse position to world space through
 * the main camera every frame.
 */
using UnityEngine;

public class GridCursor : MonoBehaviour {

    private Vector3 _mousePosition;
    public GameObject cursor;
    private bool _updateCursor;
    /// <summary>
    /// Renderer of the cursor object, fetched in Start; UpdateCursorColour writes to it, so a tint
    /// cannot be applied before Start has run.
    /// </summary>
    private SpriteRenderer _rend;

    /// <summary>
    /// Latch so the tint is set once per showing; later MoveMouseCursor calls with another id keep
    /// the first colour until EndMouseCursor clears this.
    /// </summary>
    private bool _colorUpdated;

    // Use this for initialization
    void Start ()
    {
        cursor.gameObject.SetActive(false);
        _rend = cursor.gameObject.GetComponent<SpriteRenderer>();
    }
	
    public void MoveMouseCursor(int spriteId)
    {
        cursor.gameObject.SetActive(true);
        _updateCursor = true;
        if (!_colorUpdated)
        {
            UpdateCursorColour(spriteId);
        }
        _colorUpdated = true;
    }

    public void EndMouseCursor()
    {
        _updateCursor = false;
        cursor.gameObject.SetActive(false);
        _colorUpdated = false;
    }

    // Update is called once per frame
    void Update ()
    {
        if (_updateCursor)
        {
            _mousePosition = Input.mousePosition;
            _mousePosition = Camera.main.ScreenToWorldPoint(_mousePosition);
            // Replaces the z that ScreenToWorldPoint returns with a fixed -1, so the cursor's
            // depth does not depend on the camera's z.
            _mousePosition = new Vector3(_mousePosition.x, _mousePosition.y, -1);
            cursor.transform.position = _mousePosition;
        }
    }

    public void AdjustSize(float size)
    {
        // Uniform scale on all three axes; a size of 1 gives a scale of (1, 1, 1).
        cursor.transform.localScale = new Vector3(size, size, size);
    }

    private void UpdateCursorColour(int id)
    {
        // Each sprite id has its own tint at alpha 80 of 255. Ids outside 0–8 keep the previous
        // colour.
        switch (id)
        {
            case 0:
                Color green = new Color32(124, 209,33, 80);
                _rend.color = green;
                break;
            case 1:
                Color orange = new Color32(239, 75,0, 80);
                _rend.color = orange;
                break;
            case 2:
                Color yellow = new Color32(221,183,38, 80);
                _rend.color = yellow;
                break;
            case 3:
                Color grey = new Color32(147, 155, 170, 80);
                _rend.color = grey;
                break;
            case 4:
                Color pink = new Color32(233, 80, 216, 80);
                _rend.color = pink;
                break;
            case 5:
                Color lightOrange = new Color32(161, 112, 68, 80);
                _rend.color = lightOrange;
                break;
            case 6:
                Color lightYellow = new Color32(192, 150, 76, 80);
                _rend.color = lightYellow;
                break;
            case 7:
                Color blue = new Color32(0, 213, 221, 80);
                _rend.color = blue;
                break;
            case 8:
                Color white = new Color32(243, 245, 249, 80);
                _rend.color = white;
                break;
        }
    }
}
