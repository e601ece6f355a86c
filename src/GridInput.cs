/*
 * Turns mouse or single-touch drags into path moves on the puzzle grid. A press on a tile starts a
 * turn. Dragging queues each grid step between the current path end and the tile under the cursor,
 * and Update drains that queue every frame to extend, backtrack or cut lines. Hint paths and
 * start-point resets feed the same queue and backtrack routines, and all of these share _lastTile,
 * activeLineId and activeSpriteId as the current path end and line.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UserInterface;

/// <summary>
/// Handles all Input for the Grid. 
/// This script contains code logic for Raycasting and Pathfinding.
/// </summary>
public class GridInput : MonoBehaviour 
{
	private static GridInput _instance = null;
	
	public static GridInput Instance 
	{
		get 
		{
			if (_instance != null) return _instance;
			
			_instance = FindObjectOfType(typeof(GridInput)) as GridInput;
			return _instance;
		}
	}

	public GridEffects gridEffects;
	public GridCursor gridCursor;

	[SerializeField] private Grid _grid;
	
	//phsyical Grid Input variables
	public bool collectablePossible = true;
	private Ray _ray;
	private RaycastHit _hit;
	/// <summary>
	/// The tile the active path currently ends at. Every node check uses it as the reference, and
	/// the first raycast hit fills it while it is still null.
	/// </summary>
	private GridElement _lastTile;
	
	//Grid Touch down or Mouse Down content
	public bool touchDown = false;
	public int activeLineId = 0;
	public int activeSpriteId = 0;
	
	//Grid Pathfinding
	public bool delayRestart;
	/// <summary>
	/// Set when a press starts a turn. On release it decides whether the grow sound is stopped and
	/// a drawn path is submitted.
	/// </summary>
	private bool _validTurn = false;
	public bool inputStopped = false;
	public int backTrackId = 0;
	/// <summary>
	/// While this is true, drag handling and crossed-line backtracking are skipped, but already
	/// queued cells still drain.
	/// </summary>
	public bool processFrame;
	/// <summary>
	/// Cells waiting to be applied one by one in Update. CompletePath fills it during a drag and
	/// DrawPath fills it for hints.
	/// </summary>
	private readonly Queue<GridElement> _gridQue = new Queue<GridElement>();
	
	/// <summary>
	/// The cursor is ended and rotation unlocked whatever value is passed. stop defaults to true,
	/// so pass false to resume input.
	/// </summary>
	public void StopInput(bool stop = true)
	{
		gridCursor.EndMouseCursor();
		LockOrientation(false);
		inputStopped = stop;
	}
	
	void Start () 
	{
		touchDown = false;
		_validTurn = false;
	}

	/// <summary>
	/// Resets the same state as a mouse release, but it clears _pathDrawn without calling
	/// CompletedTurn, so a path drawn this turn is not submitted.
	/// </summary>
	public void SimulateEndMouse()
	{
		if (_validTurn)
		{
			_pathDrawn = false;
			AudioPool.Instance.StopGrowLoop();
		}

		_validTurn = false;
		touchDown = false;
		collectablePossible = true;
		LockOrientation(false);
	}
	
	void Update () 
	{
		// With more than one touch the whole frame is skipped, including the queue drain below.
		if (inputStopped || UserInterface.System.PopupMachine.IsPopupActive || Input.touchCount > 1)
			return;

		#region Touch Handling
		if (Input.GetMouseButtonUp(0))
		{
			if (_validTurn)
			{
				gridCursor.EndMouseCursor();
				
				// Only CompleteMove sets _pathDrawn, so a turn that never extended the path ends
				// without a CompletedTurn call.
				if (_pathDrawn)
				{
					if (Puzzle.Instance.PuzzleActive)
					{
						Puzzle.Instance.CompletedTurn();
						_pathDrawn = false;
					}
				}
				
				AudioPool.Instance.StopGrowLoop();
			}
			
			_validTurn = false;
			touchDown = false;
			collectablePossible = true;
			LockOrientation(false);

			TutorialSequencer.NewPointer();
		}
		
		if (Input.GetMouseButtonDown(0))
		{
			_ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			// This first raycast only fills _lastTile when no tile has been reached yet. The
			// second raycast picks the pressed tile.
			if (_lastTile==null&&Physics.Raycast(_ray, out _hit))
				_lastTile = _hit.collider.GetComponent<GridElement>();

			TutorialSequencer.DestroyPointer();

			if (Physics.Raycast(_ray, out _hit))
			{
				GridElement tempTile = _hit.collider.gameObject.GetComponent<GridElement>();

				if (tempTile.node.CheckSourcePointReset(_lastTile))
					_lastTile = tempTile;
				
				// If CheckValidInput returns true while no turn is running, the press does not
				// start a drag. Any other press starts the turn, starts the puzzle timer if
				// needed, and takes the line and sprite ids from the pressed tile.
				if (tempTile.node.CheckValidInput(_lastTile)&&!_validTurn)
				{
					touchDown = false;
				}
				else
				{
					touchDown = true;
					_validTurn = true;
					LockOrientation(true);

					if (!Puzzle.Instance.GetTimerActive())
						Puzzle.Instance.StartPuzzle();
					
					activeLineId = tempTile.node.GetCurrentLineID();
					AudioPool.Instance.PlayGrowLoop(activeLineId);
					activeSpriteId = tempTile.node.SpriteId;
					
					Puzzle.Instance.HighlightEndPoint(activeLineId);
					
					if (!inputStopped)
					{
						gridCursor.MoveMouseCursor(activeSpriteId);
					}
				}
			}
		}
		
		if (Input.GetMouseButton(0))
		{
			if (!touchDown || processFrame)
				return;
			
			_ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			if (_lastTile==null&&Physics.Raycast(_ray, out _hit))
				_lastTile = _hit.collider.GetComponent<GridElement>();
			
			if (Physics.Raycast(_ray, out _hit))
			{
				GridElement tempTile = _hit.collider.gameObject.GetComponent<GridElement>();

				if (_lastTile.node.LeftTileLogic(tempTile))
					return;
				
				if (tempTile.node.CheckContinuePolling(_lastTile) || delayRestart)
					return;

				// A self collision backtracks the active line to this tile. A collision with
				// another line first cuts that line. In both non-self cases CompletePath queues
				// the steps to the tile.
				if (tempTile.node.CheckSelfCollision(_lastTile))
				{
					GridEffects.Instance.HaltEffect();
					AudioPool.Instance.PlaySingleSound(Audio.GetClip("pathBreak"));
					BackTrackLine(tempTile);
				}
				else if (tempTile.node.CheckOtherCollision(_lastTile))
				{
					GridEffects.Instance.HaltEffect();
					AudioPool.Instance.PlaySingleSound(Audio.GetClip("pathBreak"));
					BackTrackCrossedLine(tempTile);
					CompletePath(tempTile, _lastTile);
				}
				else 
					CompletePath(tempTile, _lastTile);
			}
		}
		#endregion
		
		// Queued cells are applied in order. If a cell stops polling or the last tile's leave
		// logic refuses it, the rest of the queue is dropped, so later cells are not applied.
		while (_gridQue.Count > 0)
		{
			GridElement tile = _gridQue.Dequeue();

			if (tile.node.CheckContinuePolling(_lastTile)||_lastTile.node.LeftTileLogic(tile))
				_gridQue.Clear();
			else if (tile.node.CheckSelfCollision(_lastTile))
				BackTrackLine(tile);
			else if (tile.node.CheckOtherCollision(_lastTile))
			{
				BackTrackCrossedLine(tile);
				CompleteMove(tile);
			}
			else 
				CompleteMove(tile);
		}
	}
	
	/// <summary>
	/// Turns off all four autorotation directions while a turn is held, and turns them all back on
	/// at release or stop.
	/// </summary>
	public void LockOrientation( bool lockOrientation )
	{
		if (lockOrientation == true)
		{
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
			Screen.autorotateToPortraitUpsideDown = false;
			Screen.autorotateToPortrait = false;
		}
		else 
		{
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.autorotateToPortraitUpsideDown = true;
			Screen.autorotateToPortrait = true;
		}
	}
	
	public void SetCollectableFalse ()
	{
		collectablePossible = false;
	}
	
	#region Path Complete and Path Backtrack code
	/// <summary>
	/// Clears the process path que.
	/// </summary>
	public void ClearQue ()
	{
		_gridQue.Clear();
	}
	
	#region Completing Paths
	bool _pathDrawn = false;
	
	/// <summary>
	/// Draws out the path to the next possible move, using a list of elements.
	/// </summary>
	/// <param name="line">The list of elements to match to.</param>
	public void DrawHintPath (List<GridElement> line)
	{
		StartCoroutine(DrawPath(line));
	}

	/// <summary>
	/// Collects cells whose node type is exactly GridStartElement; the GetType comparison excludes
	/// subclasses. The coroutine then backtracks each line from its start, one per frame, while the
	/// quick play move count is reset at once.
	/// </summary>
	public void ResetToStartPoints()
	{
		var startPoints = new List<GridElement>(); 
		
		for (int xit = 0; xit < Grid.GridSize.x; xit++)
		{
			for (int yit = 0; yit < Grid.GridSize.y; yit++)
			{
				GridElement gridEl = Grid.Get(xit,yit);

				if (gridEl.node.GetType() == typeof(GridStartElement))
				{
					startPoints.Add(gridEl);
				}
			}
		}

		StartCoroutine(ResetStartPointCoroutine(startPoints));
		Puzzle.Instance.ResetQuickPlayUsedMoves();
	}

	public IEnumerator ResetStartPointCoroutine(List<GridElement> line)
	{
		for (int i = 0; i < line.Count; i++)
		{
			// BackTrackLine returns early for any tile that is not on activeLineId, so the id is
			// set for each start point first.
			activeLineId = (line[i].node.GetCurrentLineID());
			BackTrackLine(line[i]);
			
			yield return null;
		}
	}
	
	/// <summary>
	/// line must hold at least one element, because line[0] is read unconditionally. The first
	/// element becomes the path end and is queued alone. The rest are queued one frame later and
	/// are applied by Update's queue loop.
	/// </summary>
	public IEnumerator DrawPath (List<GridElement> line)
	{
		activeLineId = (line[0].node.GetCurrentLineID());
		activeSpriteId = line[0].node.SpriteId;
		_lastTile = line[0];

		_gridQue.Enqueue(line[0]);
		
		yield return null;
		
		for (int i = 1; i < line.Count; i++)
		{
			_gridQue.Enqueue(line[i]);
		}

		if (Puzzle.Instance.IsQuickPlay)
		{
			Puzzle.Instance.CompletedTurn();
		}
	}
	
	/// <summary>
	/// Returns true only for orthogonal neighbours. (3,3) and (3,4) give true; (3,3) and (4,4), or
	/// two equal positions, give false.
	/// </summary>
	private bool ProceedQeueCompletion(IntVector2 currentPos, IntVector2 previousPos)
	{
		if ((currentPos.x - 1 == previousPos.x && currentPos.y == previousPos.y) || 
		    (currentPos.x + 1 == previousPos.x && currentPos.y == previousPos.y) ||
		    (currentPos.y - 1 == previousPos.y && currentPos.x == previousPos.x) ||
		    (currentPos.y + 1 == previousPos.y && currentPos.x == previousPos.x))
			return true;
		
		return false;
	}

	private void CompletePath (GridElement targetElement, GridElement startElement)
	{
		// The differences only pick a step direction toward the target: a positive difference
		// becomes -1, and zero or a negative difference becomes +1.
		int xDiff = startElement.node.GridPosition.x - targetElement.node.GridPosition.x;
		int yDiff = startElement.node.GridPosition.y - targetElement.node.GridPosition.y;

		if (xDiff > 0) xDiff = -1;
		else xDiff = 1;

		if (yDiff > 0) yDiff = -1;
		else yDiff = 1;
		
		GridElement tempElement = startElement;

		while (tempElement.node.GridPosition != targetElement.node.GridPosition)
		{
			// The right side subtracts the target's y from itself, so it is zero and the walk
			// moves along x until the columns match, then along y. From (2,3) to (4,1) it queues
			// (3,3), (4,3), (4,2) and (4,1), the target included. Equal positions queue nothing.
			if (Mathf.Abs(tempElement.node.GridPosition.x-targetElement.node.GridPosition.x) > Mathf.Abs(targetElement.node.GridPosition.y - targetElement.node.GridPosition.y))
				tempElement = Grid.Get (tempElement.node.GridPosition.x + xDiff, tempElement.node.GridPosition.y);
			else tempElement = Grid.Get(tempElement.node.GridPosition.x, tempElement.node.GridPosition.y + yDiff);
			
			_gridQue.Enqueue(tempElement);
		}
	}

	private void CompleteMove (GridElement hitElement)
	{
		// When the node allows the move, the animal is moved from the old path end before
		// _lastTile advances. _pathDrawn then lets the release submit the turn.
		if (hitElement.node.ContinueMoveCompletion())
		{
			_pathDrawn = true;
			
			GridPathObjects.Instance.MoveAnimalObject(activeLineId, _lastTile);
			
			_lastTile.node.ExitElement(hitElement,_lastTile);
			hitElement.node.EnterElement(_lastTile);
			
			gridEffects.PlayTrailEffect(hitElement, activeSpriteId);
			
			_lastTile = hitElement;

			Puzzle.Instance.TriggerEmptyChanged();
		}
	}
	#endregion
	
	#region Path Backtracking
	private void BackTrackLine (GridElement hitElement)
	{
		if (hitElement.node.GetCurrentLineID() != activeLineId)
			return;
		
		// The hit tile's input is read before Backtrack runs so it can be restored afterwards. The
		// hit tile then becomes the path end that drawing continues from.
		GridElement continueElement = hitElement.node.GetTileInput(_lastTile);
		
		Backtrack(hitElement);

		hitElement.node.SetInput(continueElement);
		_lastTile = hitElement;
		
		hitElement.node.UpdateProgressGraphic();
		GridPathObjects.Instance.ResetAnimalLocation(activeLineId, hitElement);
	}

	/// <summary>
	/// Works like BackTrackLine but has no active-line check, leaves _lastTile unchanged and resets
	/// the animal of the element's own line.
	/// </summary>
	public void GoblinBacktrackLine ( GridElement element )
	{
		GridElement continueElement = element.node.GetTileInput(_lastTile);

		Backtrack(element);

		element.node.SetInput(continueElement);
		element.node.UpdateProgressGraphic();
		GridPathObjects.Instance.ResetAnimalLocation(element.node.GetCurrentLineID(), element);
	}
	
	private void Backtrack (GridElement hitElement)
	{
		GridElement currentElement = hitElement;
		GridElement previousElement = hitElement;
		
		backTrackId = hitElement.node.GetCurrentLineID();

		AchievementTriggers.UnlockUDunGoofd ();

		// The first pass always backtracks the hit element, because current and previous start out
		// equal. Each later step moves to the output tile and plays a break effect there, and the
		// walk stops at a null output.
		while (currentElement.node.CheckBacktrackContinuation())
		{
			GridElement outputElement = currentElement.node.GetTileOutput(previousElement);
			
			if (currentElement.node.GetCurrentLineID() == previousElement.node.GetCurrentLineID())
			{
				currentElement.node.BacktrackElement(previousElement);
				previousElement = currentElement; 
				currentElement = outputElement;
			}
			
			if (outputElement == null)
				break;
			
            GridEffects.Instance.PlayBreakEffect(outputElement);
		}
		
		Puzzle.Instance.TriggerEmptyChanged();
	}
	
	private void BackTrackCrossedLine (GridElement hitElement)
	{
		// The crossed line is cut at the hit tile, and the tile before it drops its output. That
		// tile is reset if it is a start point and redrawn otherwise, and the animal is placed on
		// it.
		if (processFrame)
			return;
		
		GridElement inputElement = hitElement.node.GetTileInput (hitElement);
		Backtrack(hitElement);

		inputElement.node.ClearOutput(hitElement);

		if (inputElement.node.GetType() != typeof(GridStartElement))
			inputElement.node.UpdateProgressGraphic();
		else 
			inputElement.node.ResetElement();

		GridPathObjects.Instance.ResetAnimalLocation(hitElement.node.GetCurrentLineID(), inputElement);
	}
	#endregion
	
	public void InputToggle(bool input)
	{
		inputStopped = input;
	}
	
	public void CompleteEndPointAnimalMovement(GridElement element)
	{
		GridPathObjects.Instance.MoveAnimalObject(activeLineId, element,true);
	}
	#endregion
}
