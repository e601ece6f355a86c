/*
 * Scrolls a tilted camera along world z over a chunked map, driven by mouse drag, the scroll wheel
 * and inertia after release. Positions are handled as MovedDistane, the camera z offset from a
 * baseline derived from camera pitch, field of view and height. Awake and screen changes recompute
 * the visible box height by raycasting onto scrollLayer, then the scroll bounds, then the tiling
 * cutoffs, in that order because each step uses the one before. Each frame, Update moves the
 * camera, applies inertia and asks the WorldMapTiler to shift chunks when a threshold is crossed.
 */
using System;
using UnityEngine;
public class WorldScroller : MonoBehaviour
{
    public WorldMapTiler world;
    public static WorldScroller instance;
    private float screenBoxHeight;
    private float _screenScrollHeight;
    public float ScreenBoxHeight
    {
        get
        {
            return screenBoxHeight;
        }
    }
    /// <summary>
    /// Setting this changes only the camera z and keeps x and y, so all scroll math works in
    /// offsets from initialCamPos.
    /// </summary>
    public float MovedDistane
    {
        get
        {
            return mover.position.z - initialCamPos;
        }
        private set
        {
            mover.position = new Vector3(mover.position.x, mover.position.y, value + initialCamPos);
        }
    }
    public float ChunkTileBaseCutoff
    {
        get
        {
            return _chunkTileBaseCutoff;
        }
    }
    /// <summary>
    /// The per-chunk cutoff shifted by where the loaded chunks start; for example, Index 2,
    /// ChunkHeight 20 and cutoff 5 give 45.
    /// </summary>
    private float TileBaseThreshold
    {
        get
        {
            return world.Index * world.ChunkHeight + _chunkTileBaseCutoff;
        }
    }

    private float TileRoofThreshold
    {
        get
        {
            return world.Index * world.ChunkHeight + _chunkTileRoofCutoff;
        }
    }

    private float LoadedChunkStartPos
    {
        get
        {
            return world.Index * world.ChunkHeight;
        }
    }

    private bool CanScroll
    {
        get
        {
            // With no check assigned, scrolling is always allowed.
            if (canScrollCheck == null) return true;
            return canScrollCheck();
        }
    }

    /// <summary>
    /// This is 0 when MovedDistane equals LoadedChunkStartPos. It is 1 one loaded span minus a view
    /// box further on; for example, ChunkHeight 20, ChunkAmount 3 and box 15 give a range of 45.
    /// </summary>
    public float NormalisedScroll
    {
        get
        {
            return (MovedDistane - LoadedChunkStartPos) / _screenScrollHeight;
        }
        set
        {
            SetNormalisedScroll(value);
        }
    }

    private float initialCamPos;

    private float _contentBoundsBase; //north
    private float _contentBoundsRoof; //south

    //Base Variables
    const float _TAP_THRESHOLD = 0.01f;

    //Calculation
    private Transform mover;
    private Camera cam;

    public LayerMask scrollLayer;
    private float _lastPosition;
    private float _mouseDownPos;
    private float inertiaMultiplier = 7.5f;

    public CanScrollCheck canScrollCheck;

    //Properties
    private float _inertia;
    private float _inertiaDuration;
    private bool _lerping;
    public AnimationCurve inertiaCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    private float _startTime;
    private float _progression;
    private float _targetPos;
    private float _initalPos;
    /// <summary>
    /// The newest drag sample is at index 0, and each sample is scaled to a per-1/60-second rate.
    /// </summary>
    private float[] _velocitySamples = new float[5];

    private float _chunkTileBaseCutoff;
    private float _chunkTileRoofCutoff;

    private void Awake()
    {
        instance = this;
        cam = GetComponent<Camera>();
        mover = cam.transform;
        initialCamPos = DetermineCamZ();
        FindScreenBoxHeight();
        FindBounds();
        FindTilePoints();
        FitMapToScreen.OnScreenChanged += OnScreenChanged;
    }

    private void OnDestroy()
    {
        FitMapToScreen.OnScreenChanged -= OnScreenChanged;
    }

    /// <summary>
    /// Returns the negated ground distance to where the lower edge of the view meets the y = 0
    /// plane, computed as tan of that edge's angle from vertical times camera height. For example,
    /// pitch 60 and FOV 60 give an angle of 0 and a result of 0.
    /// </summary>
    private float DetermineCamZ()
    {
        float angle = 90 - mover.localEulerAngles.x - (cam.fieldOfView / 2);
        return (Mathf.Tan(-angle * Mathf.Deg2Rad) * mover.position.y);
    }

    private void OnScreenChanged()
    {
        initialCamPos = DetermineCamZ();
        FindScreenBoxHeight();
        FindBounds();
        FindTilePoints();

        // Clamps only when out of range, so the current position survives a screen change whenever
        // it still lies between 0 and 1.
        if(NormalisedScroll < 0f || NormalisedScroll > 1f)
        {
            NormalisedScroll = Mathf.Clamp(NormalisedScroll, 0, 1);
        }
    }

    private void FindBounds()
    {
        _contentBoundsBase = 0f;
        // The largest MovedDistane lets the view box reach the world's end plus 10 units of slack.
        _contentBoundsRoof = world.WorldHeight - screenBoxHeight + 10;
        _screenScrollHeight = world.ChunkHeight * world.ChunkAmount - screenBoxHeight;
    }

    private void FindScreenBoxHeight()
    {
        Vector3 screenPointN = WorldPoint(new Vector3(0.5f, 0)); //North
        Vector3 screenPointS = WorldPoint(new Vector3(0.5f, 1)); //South
        screenBoxHeight = screenPointS.z - screenPointN.z;
    }

    private Vector3 WorldPoint(Vector3 viewportPos)
    {
        Ray ray = cam.ViewportPointToRay(viewportPos);
        Debug.DrawRay(ray.origin, ray.direction * 100, Color.blue, 5f);
        RaycastHit hit;
        Physics.Raycast(ray, out hit, 100f, scrollLayer);
        // A missed raycast leaves hit at its default, so this returns the zero vector.
        return hit.point;
    }

    private void FindTilePoints()
    {
        //Total height left around border,
        //Half is given to each side
        float margin = (world.ChunkHeight * (world.ChunkAmount - 1) - screenBoxHeight) / 2f;

        float cutoffBuffer = margin * 0.05f;

        float totalHeight = world.ChunkHeight * world.ChunkAmount;

        _chunkTileBaseCutoff = _contentBoundsBase + margin - cutoffBuffer;
        _chunkTileRoofCutoff = totalHeight - margin - screenBoxHeight + cutoffBuffer;
    }

    private void OnDrawGizmos()
    {
        if(!Application.isPlaying) return;
        Gizmos.color = Color.cyan;

        Gizmos.DrawLine(new Vector3(-8, 0.2f, TileBaseThreshold), new Vector3(8, 0.2f, TileBaseThreshold));
        Gizmos.color = Color.green;
        Gizmos.DrawLine(new Vector3(-8, 0.2f, TileRoofThreshold), new Vector3(8, 0.2f, TileRoofThreshold));

        Gizmos.color = Color.white;
        Gizmos.DrawLine(new Vector3(-8, 0.2f, MovedDistane), new Vector3(8, 0.2f, MovedDistane));
        Gizmos.DrawLine(new Vector3(-8, 0.2f, MovedDistane + screenBoxHeight), new Vector3(8, 0.2f, MovedDistane + screenBoxHeight));
    }

    void Update()
    {
        // Input past 98% of the screen width is ignored entirely.
        if((Input.mousePosition.x / Screen.width) > 0.98f) return;

        if(!CanScroll) return;

        if(Input.GetMouseButtonDown(0))
        {
            // A press records the ground point under the cursor and cancels any running glide.
            _lastPosition = MouseWorldPos().z;
            _mouseDownPos = Input.mousePosition.y;
            _inertia = 0f;
            _lerping = false;
        }

        float delta = 0f;

        if(Input.GetMouseButton(0))
        {
            float moveCurrent = MouseWorldPos().z;
            delta = moveCurrent - _lastPosition;
            UpdateVelocitySamples(delta);
            // This leaves _lastPosition at the grabbed ground point. Because the camera itself
            // moves by delta, the next raycast measures only the new drift from that point.
            _lastPosition = moveCurrent - delta;
        }

        if(Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")) > 0f)
        {
            // Wheel input overrides any drag delta this frame, at 15 units per wheel unit with the
            // direction reversed.
            delta = Input.GetAxis("Mouse ScrollWheel") * -15;
        }

        if(delta != 0)
        {
            // Subtracting delta moves the camera opposite the drag, so the grabbed ground follows
            // the cursor.
            MovedDistane = Mathf.Clamp(MovedDistane - delta, _contentBoundsBase, _contentBoundsRoof);
        }

        if(Input.GetMouseButtonUp(0))
        {
            // A glide starts only if the pointer moved vertically more than 1% of screen height,
            // so taps do not fling.
            if(Mathf.Abs(_mouseDownPos - Input.mousePosition.y) > _TAP_THRESHOLD * Screen.height)
            {
                CalculateIntertia();
            }
        }

        if(Mathf.Abs(_inertia) > 0f)
        {
            ApplyInertia();
        }

        CheckForTile();
    }

    private void CheckForTile()
    {
        // Tiles forward only while the loaded chunks stop short of MapConstants.MapAmount(), and
        // backward only while Index is above 0.
        if(MovedDistane > TileRoofThreshold && WorldMapTiler.Instance.Index + WorldMapTiler._LOADED_CHUNKS < MapConstants.MapAmount())
        {
            world.TileChunk(true);
        }
        else if(MovedDistane < TileBaseThreshold &&
                 WorldMapTiler.Instance.Index > 0)
        {
            world.TileChunk(false);
        }
    }

    private void UpdateVelocitySamples(float sample)
    {
        // At 60 fps the sample equals the raw delta; a delta of 0.5 over 1/30 s becomes 0.25.
        sample /= (Time.deltaTime * 60);
        for(int i = _velocitySamples.Length - 2; i >= 0; i--)
        {
            _velocitySamples[i + 1] = _velocitySamples[i];
        }

        _velocitySamples[0] = sample;
    }

    private void CalculateIntertia()
    {
        // Negated because the camera moves opposite the drag; a velocity of 0.5 gives an inertia
        // of −3.75.
        _inertia = CalculateVelocity() * -inertiaMultiplier;
    }

    private float CalculateVelocity()
    {
        float velocity = 0;
        for(int i = 0; i < _velocitySamples.Length; i++)
        {
            // Weights fall linearly from 0.8 for the newest sample to 0.2 for the oldest. Five
            // samples of 1 give (0.8 + 0.65 + 0.5 + 0.35 + 0.2) / 5 = 0.5.
            float weight = Mathf.Lerp(0.8f, 0.2f, (float)i / (_velocitySamples.Length - 1));

            velocity += _velocitySamples[i] * weight;
        }
        return velocity / _velocitySamples.Length;
    }

    private void ApplyInertia()
    {
        if(!_lerping)
        {
            _lerping = true;
            _initalPos = MovedDistane;
            _targetPos = _initalPos + _inertia;
            _startTime = Time.time;
            // Duration grows with distance at 5 units per second, so an inertia of 10 glides for 2
            // seconds.
            _inertiaDuration = Mathf.Abs(_inertia / 5f);
        }

        _progression = Mathf.Clamp((Time.time - _startTime) / _inertiaDuration, 0f, 1f);

        float eval = Mathf.Lerp(_initalPos, _targetPos, inertiaCurve.Evaluate(_progression));

        // Passing either bound ends the glide at once instead of holding at the edge for the rest
        // of the curve.
        if(eval < 0f || eval > _contentBoundsRoof)
        {
            _progression = 1f;
        }

        MovedDistane = Mathf.Clamp(eval, _contentBoundsBase, _contentBoundsRoof);

        if(_progression == 1f)
        {
            _inertia = 0f;
            _lerping = false;
        }
    }

    public void CenterCamToZPos(float z)
    {
        // Leaves z one third of the view box past MovedDistane, clamped between 0 and the roof.
        var goalPos = z - (ScreenBoxHeight / 3);
        MovedDistane = Mathf.Clamp(goalPos, 0, _contentBoundsRoof);
    }

    private void SetNormalisedScroll(float position)
    {
        float pastPos = MovedDistane;
        float goalPos = LoadedChunkStartPos + position * ((world.ChunkAmount * world.ChunkHeight) - ScreenBoxHeight);

        MovedDistane = goalPos;

        // Shifting the drag and glide anchors by the same jump lets an active drag or glide
        // continue from the new position without snapping back.
        float delta = pastPos - MovedDistane;
        _lastPosition -= delta;
        _initalPos -= delta;
        _targetPos -= delta;
    }

    private bool OutsideBounds()
    {
        if(!cam.pixelRect.Contains(Input.mousePosition)) return true;

        return false;
    }

    private Vector3 MouseWorldPos()
    {
        // Get the mouse world position
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        Physics.Raycast(ray, out hit, 100f, scrollLayer);

        return hit.point;
    }

    /// <summary>
    /// Assigned to canScrollCheck so that a return of false blocks all input handling in Update.
    /// </summary>
    public delegate bool CanScrollCheck();
}
