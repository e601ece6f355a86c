using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game screen's tutorial pointer. On a tutorial level it walks along the line to draw, from
/// source to home, until that line is complete; in the hint tutorial it rests on the hint button.
/// GridInput removes it while the player touches the board and asks for a new one on release.
/// </summary>
public class TutorialSequencer : MonoBehaviour
{
    private static TutorialSequencer _instance;

    private static TutorialSequencer Instance
    {
        get
        {
            if (_instance != null)
                return _instance;
            _instance = FindObjectOfType(typeof(TutorialSequencer)) as TutorialSequencer;
            return _instance;
        }
    }

    [SerializeField]
    private GameObject _pointerPrefab;

    [SerializeField]
    private Transform _hintButton;

    /// <summary>
    /// Seconds the pointer takes from one cell to the next.
    /// </summary>
    [SerializeField]
    private float _stepTime = 0.3f;

    private List<GridElement> _line;
    private bool _pointAtHint;
    private GameObject _pointer;
    private float _progress;

    /// <summary>
    /// Starts guiding the player along a line.
    /// </summary>
    public static void Begin(List<GridElement> line)
    {
        if (Instance == null)
            return;
        Instance._line = line;
        Instance._pointAtHint = false;
        NewPointer();
    }

    /// <summary>
    /// Points at the hint button until a hint is used.
    /// </summary>
    public static void PointAtHint()
    {
        if (Instance == null)
            return;
        Instance._line = null;
        Instance._pointAtHint = true;
        NewPointer();
    }

    /// <summary>
    /// Stops the tutorial and removes the pointer.
    /// </summary>
    public static void End()
    {
        if (Instance == null)
            return;
        Instance._line = null;
        Instance._pointAtHint = false;
        DestroyPointer();
    }

    /// <summary>
    /// Shows the pointer again while the tutorial still has something to show.
    /// </summary>
    public static void NewPointer()
    {
        TutorialSequencer sequencer = Instance;
        if (sequencer == null)
            return;
        if (sequencer._line != null && LineComplete(sequencer._line))
            sequencer._line = null;
        if (sequencer._line == null && !sequencer._pointAtHint)
        {
            DestroyPointer();
            return;
        }
        if (sequencer._pointer == null)
            sequencer._pointer = Instantiate(sequencer._pointerPrefab);
        sequencer._progress = 0f;
        sequencer.PlacePointer();
    }

    public static void DestroyPointer()
    {
        TutorialSequencer sequencer = Instance;
        if (sequencer == null || sequencer._pointer == null)
            return;
        Destroy(sequencer._pointer);
        sequencer._pointer = null;
    }

    private static bool LineComplete(List<GridElement> line)
    {
        return line.Count == 0 || line[line.Count - 1].node.VerifyPointCompletion();
    }

    private void Update()
    {
        if (_pointer == null)
            return;
        _progress += Time.deltaTime / _stepTime;
        PlacePointer();
    }

    private void PlacePointer()
    {
        if (_pointAtHint)
        {
            if (_hintButton != null)
                _pointer.transform.position = _hintButton.position;
            return;
        }
        // Walks from the first cell to the last and starts over.
        int steps = _line.Count - 1;
        float position = steps > 0 ? _progress % (steps + 1) : 0f;
        int index = Mathf.Min(Mathf.FloorToInt(position), steps);
        Vector3 from = _line[index].transform.position;
        Vector3 to = _line[Mathf.Min(index + 1, steps)].transform.position;
        Vector3 point = Vector3.Lerp(from, to, position - index);
        _pointer.transform.position = new Vector3(point.x, point.y, -2f);
    }

    private void OnDestroy()
    {
        if (_pointer != null)
            Destroy(_pointer);
        _pointer = null;
    }
}
