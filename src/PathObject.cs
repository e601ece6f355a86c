/*
 * Moves one animal along a queue of grid tiles, animating run, idle and home states and adjusting
 * depth when it passes over or under bridges. Init spawns a shadow object under the given parent
 * and an animal model under that shadow. Queued tiles are taken one at a time by the MoveIcon
 * coroutine, which starts the next step through CheckQueue until the queue is empty. The z depth
 * comes from the y position and the line id, so lower tiles get smaller z and lines at equal
 * height stay apart. Bridge state lives in _runningUnder, _depthPending and _bridgeClearElement;
 * SetBridgeDepth sets it, and SetNewPosition or CorrectDepthDelay clears it.
 */
using UnityEngine;
using System.Collections;
using System;
using ParseModule;
using System.Collections.Generic;

public class PathObject : MonoBehaviour
{
    public enum TilePosition
    {
        Above,
        Below,
        Right,
        Left
    }

    public bool walking
    {
        get;
        set;
    }

    private int _thisId;

    public Transform thisTransform;

    /// <summary>
    /// Tiles still to visit, in order; each MoveIcon run takes one.
    /// </summary>
    private readonly Queue<GridElement> _pathQue = new Queue<GridElement>();

    /// <summary>
    /// True while a MoveIcon run owns the movement; CheckQueue starts a new run only while this is
    /// false.
    /// </summary>
    private bool _movementActive;

    /// <summary>
    /// Incremented at each MoveIcon start; a run compares its own number with this to tell whether
    /// a newer run has replaced it.
    /// </summary>
    private int _moveRun;

    private bool _walk;

    private GridElement _lastTile;

    private Animation _animation;

    /// <summary>
    /// Base seconds per tile, divided by the animal's speed in MoveIcon.
    /// </summary>
    private float _time = 0.5f;

    /// <summary>
    /// Highest grid coordinate, used at the end of a path to detect edge tiles on both axes.
    /// </summary>
    private int _gridBounds;

    /// <summary>
    /// Set by the two-argument QueueMovement; when the queue empties with this set, the home
    /// animation plays.
    /// </summary>
    private bool _endPointReached;

    private Transform _animal;

    private Transform _shadow;

    private float newDepth;

    /// <summary>
    /// Rotation array last chosen by RotateAnimal; compared by reference with upRot and downRot at
    /// the end of a path.
    /// </summary>
    private float[] _lastRotation;

    /// <summary>
    /// Depth computed in Init, which SetBridgeDepth(true) copies back into newDepth.
    /// </summary>
    private float _initialDepth;

    private GridElement _lastSquare;

    /// <summary>
    /// While true, movement uses a fixed z of -0.15 instead of the y-derived depth.
    /// </summary>
    private bool _runningUnder;

    /// <summary>
    /// Set when the animal goes under a bridge; MoveIcon starts CorrectDepthDelay once
    /// _bridgeClearElement has been cleared.
    /// </summary>
    private bool _depthPending;

    /// <summary>
    /// Tile the animal must reach before its depth is restored; MoveIcon clears this while moving
    /// onto that tile.
    /// </summary>
    private GridElement _bridgeClearElement;

    private int _spriteId;

    private AnimalBuilder builder;

    public void Init(int spriteId, Transform newPosition, GridElement element, Transform parent, int bounds, int lineID)
    {
        _spriteId = spriteId;
        _thisId = lineID;
        newDepth = GetDepth(newPosition.position.y);
        _initialDepth = newDepth;
        _gridBounds = bounds;
        this.gameObject.transform.position = new Vector3(newPosition.position.x, newPosition.position.y, newDepth);
        // The "Animal" resource is instantiated as the shadow, which is parented to the given
        // transform and carries the spawned model as its child.
        var Shadow = (GameObject) (GameObject.Instantiate(Resources.Load("Animal", typeof (GameObject))));
        _shadow = Shadow.transform;
        var go = GameObject.Instantiate(AssetLibrary.Load<GameObject>("Animal_" + PathMediator.ReturnAnimalByID(spriteId).id));
        builder = go.GetComponent<AnimalBuilder>();
        go = builder.SpawnAnimal(false);
        _animal = go.transform;
        _shadow.transform.parent = parent;
        go.transform.parent = _shadow.transform;
        // Keeps the shadow 0.2 below the parent and the model 0.15 in front of the shadow.
        _shadow.transform.localPosition = new Vector3(0f, -0.2f, 0f);
        _animal.transform.localPosition = new Vector3(0f, 0f, -0.15f);
        thisTransform = Shadow.transform;
        _animation = go.GetComponent<Animation>();
        _animation.Play("Idle");
        builder.OnIdleBehaviour();
        // Starting Idle at a random point in the clip keeps several animals from idling in step.
        _animation["Idle"].time = UnityEngine.Random.Range(0.0f, _animation["Idle"].length);
        _lastTile = null;
        // When the builder asks for it, the model is turned to its right-facing rotation on spawn.
        if (builder.adjustStartRotation)
        {
            float[] rot = PathMediator.ReturnAnimalByID(_spriteId).rightRot;
            _animal.transform.rotation = Quaternion.Euler(rot[0], rot[1], rot[2]);
        }
    }

    private float GetDepth(float y)
    {
        return (y*20f) - 80f - _thisId;
    }


    public int GetId()
    {
        return _thisId;
    }

    /// <summary>
    /// Enqueues and starts movement if none is running; leaves _endPointReached unchanged.
    /// </summary>
    public void QueueMovement(GridElement element)
    {
        _pathQue.Enqueue(element);
        CheckQueue();
    }

    /// <summary>
    /// Added Option to specify that it is the last in queue - this is used for animal behaviour - specifically rotations
    /// </summary>
    public void QueueMovement(GridElement element, bool movementComplete)
    {
        _pathQue.Enqueue(element);
        CheckQueue();
        // Set after CheckQueue, which only starts the coroutine; the end-of-path check in MoveIcon
        // runs at least one frame later, so it sees this value.
        _endPointReached = movementComplete;
    }

    private void CheckQueue()
    {
        if (_pathQue.Count > 0 && !_movementActive)
        {
            StartCoroutine(MoveIcon());
        }
    }

    private IEnumerator MoveIcon()
    {
        _movementActive = true;
        // Taking a fresh run number lets this run notice when a later run has replaced it.
        int run = ++_moveRun;
        GridElement element = _pathQue.Dequeue();
        Vector3 movePos;
        movePos = element.transform.position;
        // A bridge needs _lastTile, so it cannot be the first tile moved to. Crossing it sideways
        // lifts the target 0.25 onto the deck. Entering from above or below puts the animal under
        // the bridge and names the next tile in the direction of travel as the point where depth
        // is restored.
        if (element.node.GetType() == typeof(GridBridgeElement))
        {
            if (GetTilePosition(_lastTile.node.GridPosition, element.node.GridPosition) == TilePosition.Left ||
                GetTilePosition(_lastTile.node.GridPosition, element.node.GridPosition) == TilePosition.Right)
            {
                movePos = new Vector3(element.gameObject.transform.position.x,
                    (element.gameObject.transform.position.y + 0.25f),
                    GetDepth(element.gameObject.transform.position.y));
            }
            TilePosition inputPosition = GetTilePosition(element.node.GridPosition, _lastTile.node.GridPosition);
            if (inputPosition == TilePosition.Above || inputPosition == TilePosition.Below)
            {
                GridElement belowTile = Grid.Get(element.node.GridPosition.x, element.node.GridPosition.y + 1);
                GridElement aboveTile = Grid.Get(element.node.GridPosition.x, element.node.GridPosition.y - 1);
                if (inputPosition == TilePosition.Above)
                {
                    SetBridgeDepth(false, belowTile);
                }
                if (inputPosition == TilePosition.Below)
                {
                    SetBridgeDepth(false, aboveTile);
                }
            }
        }
        // Example: _time 0.5 and speed 2 give 0.25 seconds per tile, so rate is 4 and i reaches 1
        // after about a quarter of a second.
        float rate = 1.0f/(_time / PathMediator.ReturnAnimalByID(_spriteId).speed);
        float i = 0.0f;
        Vector3 startPoint = this.gameObject.transform.position;
        Vector3 endPoint = movePos;
        // SetNewPosition clears _movementActive, which ends this loop early; a run started after it
        // in the same frame sets the flag again, so this run also ends once it is no longer the latest.
        while (i < 1.0f && _movementActive && run == _moveRun)
        {
            // Once the exit tile has been reached, start the delayed restore; CorrectDepthDelay
            // clears _depthPending, so it is started once.
            if (_bridgeClearElement == null && _depthPending)
            {
                StartCoroutine(CorrectDepthDelay());
            }
            if (startPoint != endPoint && !_walk)
            {
                walking = true;
                _animation.CrossFade("Run", 0.2f);
                builder.OnRunBehaviour();
            }
            // With no previous tile, as on the first queued move, the animal is not moved or
            // turned; the tile only becomes _lastTile at the end.
            if (_lastTile != null)
            {
                if (!_runningUnder)
                {
                    this.transform.position = Vector3.Lerp(new Vector3(startPoint.x, startPoint.y, GetDepth(startPoint.y)),
                        new Vector3(endPoint.x, endPoint.y, GetDepth(endPoint.y)), i);
                }
                else
                {
                    this.transform.position = Vector3.Lerp(new Vector3(startPoint.x, startPoint.y, -0.15f),
                        new Vector3(endPoint.x, endPoint.y, -0.15f), i);
                }
                float[] angle = RotateAnimal(_lastTile.node.GridPosition, element.node.GridPosition);
                // Slerps with the growing i as factor, so the turn completes by the end of the
                // step.
                _animal.transform.rotation =
                    Quaternion.Slerp(_animal.transform.rotation, Quaternion.Euler(angle[0], angle[1], angle[2]), i);
            }
            i += Time.deltaTime*rate;
            // Reaching the named exit tile clears it, which lets the check above start the depth
            // restore on the next frame.
            if (_bridgeClearElement != null && _bridgeClearElement == element)
            {
                _bridgeClearElement = null;
            }
            yield return null;
        }
        // A replaced run exits without touching _lastTile or _movementActive, which now belong to
        // the newer run.
        if (run != _moveRun)
        {
            yield break;
        }
        if (_pathQue.Count == 0)
        {
            _animation.CrossFade("Idle", 0.2f);
            builder.OnIdleBehaviour();
            _walk = false;
            walking = false;
            // At the end of a path on the grid edge, the animal turns to face into the grid: the
            // right edge turns left (0), the left edge turns right (1), and the top or bottom
            // edges turn left.
            if (element.node.GridPosition.x == _gridBounds)
            {
                StartCoroutine(FaceInward(0));
            }
            else if (element.node.GridPosition.x == 0)
            {
                StartCoroutine(FaceInward(1));
            }
            else if (element.node.GridPosition.y == 0 || element.node.GridPosition.y == _gridBounds)
            {
                StartCoroutine(FaceInward(0));
            }
            if (_endPointReached)
            {
                // Compares array references, not contents.
                if (_lastRotation == PathMediator.ReturnAnimalByID(_spriteId).upRot ||
                    _lastRotation == PathMediator.ReturnAnimalByID(_spriteId).downRot)
                {
                    StartCoroutine(FaceInward(0));
                }
                _animation.CrossFade("Home", 0.2f);
                builder.OnHomeBehaviour();
                _animation.PlayQueued("Idle", QueueMode.CompleteOthers);
            }
        }
        // Recording the tile and freeing the flag before CheckQueue lets the next queued tile
        // start straight from here.
        _lastTile = element;
        _movementActive = false;
        CheckQueue();
    }

    /// <summary>
    /// Places the animal on a tile at once. It drops the queue and any bridge state, then takes the
    /// bridge state of the tile it lands on.
    /// </summary>
    public void SetNewPosition(GridElement element)
    {
        Vector3 startPoint = element.transform.position;
        builder.OnResetPositionBehaviour();
        _depthPending = false;
        _runningUnder = false;
        _bridgeClearElement = null;
        // The bridge checks here use the tile's recorded input tile in place of _lastTile.
        if (element.node.GetType() == typeof(GridBridgeElement))
        {
            if (GetTilePosition(element.node.GetTileInput(element).node.GridPosition, element.node.GridPosition) == TilePosition.Left ||
                GetTilePosition(element.node.GetTileInput(element).node.GridPosition, element.node.GridPosition) == TilePosition.Right)
            {
                startPoint = new Vector3(element.gameObject.transform.position.x,
                    (element.gameObject.transform.position.y + 0.25f),
                    GetDepth(element.gameObject.transform.position.y));
            }
            TilePosition inputPosition = GetTilePosition(element.node.GetTileInput(element).node.GridPosition, element.node.GridPosition);
            if (inputPosition == TilePosition.Above || inputPosition == TilePosition.Below)
            {
                GridElement belowTile = Grid.Get(element.node.GridPosition.x, element.node.GridPosition.y + 1);
                GridElement aboveTile = Grid.Get(element.node.GridPosition.x, element.node.GridPosition.y - 1);
                if (inputPosition == TilePosition.Above)
                {
                    SetBridgeDepth(false, belowTile);
                }
                if (inputPosition == TilePosition.Below)
                {
                    SetBridgeDepth(false, aboveTile);
                }
            }
        }
        // Clearing the flag ends any running MoveIcon loop, and clearing the queue means nothing
        // follows it.
        if (_movementActive)
        {
            _movementActive = false;
        }
        _pathQue.Clear();
        _endPointReached = false;
        // _runningUnder may have just been set above. In that case the animal is placed at z
        // -0.15; otherwise it sits 0.25 higher at the y-derived depth.
        if (element.node.GetType() == typeof(GridBridgeElement))
        {
            if (!_runningUnder)
            {
                this.gameObject.transform.position = new Vector3(element.gameObject.transform.position.x,
                (element.gameObject.transform.position.y + 0.25f), GetDepth(startPoint.y));
            }
            else
            {
                this.gameObject.transform.position = new Vector3(element.gameObject.transform.position.x,
                    element.gameObject.transform.position.y, -0.15f);
            }
        }
        else
        {
            this.gameObject.transform.position = new Vector3(element.gameObject.transform.position.x,
                element.gameObject.transform.position.y, GetDepth(startPoint.y));
        }
    }

    /// <summary>
    /// Returns Above when the two tiles share neither row nor column, or are equal, since Above is
    /// the starting value. Examples: (2,3) against (2,1) gives Above; (1,4) against (3,4) gives
    /// Right.
    /// </summary>
    public static TilePosition GetTilePosition(IntVector2 currentTile, IntVector2 comparisonTile)
    {
        TilePosition position = TilePosition.Above;
        if (currentTile.x == comparisonTile.x && currentTile.y > comparisonTile.y)
        {
            //Moving up
            position = TilePosition.Above;
        }
        else if (currentTile.x == comparisonTile.x && currentTile.y < comparisonTile.y)
        {
            //Moving Down
            position = TilePosition.Below;
        }
        else if (currentTile.y == comparisonTile.y && currentTile.x < comparisonTile.x)
        {
            //Moving Right
            position = TilePosition.Right;
        }
        else if (currentTile.y == comparisonTile.y && currentTile.x > comparisonTile.x)
        {
            //Moving Left
            position = TilePosition.Left;
        }
        return position;
    }

    /// <summary>
    /// Maps the direction from start to end onto the animal's configured rotation and stores that
    /// array in _lastRotation.
    /// </summary>
    private float[] RotateAnimal(IntVector2 start, IntVector2 end)
    {
        TilePosition position = GetTilePosition(start, end);
        float[] rot = new float[3];
            switch (position)
        {
            case TilePosition.Above:
                rot = PathMediator.ReturnAnimalByID(_spriteId).upRot;
                break;
            case TilePosition.Below:
                rot = PathMediator.ReturnAnimalByID(_spriteId).downRot;
                break;
            case TilePosition.Left:
                rot = PathMediator.ReturnAnimalByID(_spriteId).leftRot;
                break;
            case TilePosition.Right:
                rot = PathMediator.ReturnAnimalByID(_spriteId).rightRot;
                break;
            default:
                break;
        }
        _lastRotation = rot;
        return rot;
    }

    /// <summary>
    /// direction 0 turns toward the left rotation and any other value toward the right; the turn
    /// takes _time seconds regardless of speed.
    /// </summary>
    private IEnumerator FaceInward(int direction)
    {
        float rate = 1.0f/_time;
        float i = 0.0f;
        while (i < 1.0f)
        {
            if (direction == 0)
            { 
                float[] angle = PathMediator.ReturnAnimalByID(_spriteId).leftRot;
                _animal.transform.rotation =
                    Quaternion.Slerp(_animal.transform.rotation, Quaternion.Euler(angle[0], angle[1], angle[2]), i);
            }
            else
            {
                float[] angle = PathMediator.ReturnAnimalByID(_spriteId).rightRot;
                _animal.transform.rotation =
                    Quaternion.Slerp(_animal.transform.rotation, Quaternion.Euler(angle[0], angle[1], angle[2]), i);
            }
            i += Time.deltaTime*rate;
            yield return null;
        }
    }

    /// <summary>
    /// Clears _depthPending first so MoveIcon does not start a second delay. After 0.7 seconds it
    /// restores the y-derived depth, unless a new bridge exit was named meanwhile.
    /// </summary>
    private IEnumerator CorrectDepthDelay()
    {
        _depthPending = false;
        yield return new WaitForSeconds(0.70f);
        if (_bridgeClearElement == null)
        {
            SetBridgeDepth(true, null);
        }
    }

    /// <summary>
    /// With above true the normal depth is restored at once. With false the animal is marked as
    /// under a bridge until bridgeElement is reached, after which CorrectDepthDelay restores it.
    /// </summary>
    public void SetBridgeDepth(bool above, GridElement bridgeElement)
    {
        if (above) 
        {
            _runningUnder = false;
            newDepth = _initialDepth;
            transform.position = new Vector3(this.gameObject.transform.position.x,
                this.gameObject.transform.position.y, GetDepth(this.gameObject.transform.position.y));
        }
        else
        {
            _depthPending = true;
            _runningUnder = true;
            _bridgeClearElement = bridgeElement;
        }
    }

    public void PlayCelebrationAnimation()
    {
        _animation.CrossFade("Home", 0.2f);
        builder.OnHomeBehaviour();
        _animation.PlayQueued("Idle", QueueMode.CompleteOthers);
    }

    /// <summary>
    /// Length in seconds of the Home clip that PlayCelebrationAnimation crossfades into.
    /// </summary>
    public float ReturnCelebrationLength()
    {
        return _animation.GetClip("Home").length;
    }


}
