/**
 *	This interface provides primary interactions between the player and the tile.
 *	Secondarily provides UI components and initialisation requirements, mostly for visual appearance.
 */

using System.Collections.Generic;

/// <summary>
/// Contract for every tile type on the grid. Checks take a neighbouring tile as element, usually
/// the previous one in the line being traced.
/// </summary>
public interface IGridElement
{
	#region variables

	UnityEngine.SpriteRenderer Sprite
	{
		get;
        set;
	}

	UnityEngine.Transform SpritePos
	{
		get;
        set;
	}

	IntVector2 GridPosition
	{
		get;
        set;
	}

    /// <summary>
    /// Both link lists hold the concrete GridElement class, not IGridElement, so only GridElement
    /// instances can be linked to a tile.
    /// </summary>
    List<GridElement> TileInputs
    {
        get;
        set;
    }

    List<GridElement> TileOutputs
    {
        get;
        set;
    }

    /// <summary>
    /// A list, so one tile can carry more than one line at once.
    /// </summary>
    List<int> LineIds
    {
        get;
        set;
    }

    string BackgroundIdentifier
    {
        get;
        set;
    }

    int SpriteId
    {
        get;
        set;
    }

	#endregion

    #region methods

    /// <summary>
    /// Pre-run setup, called on every component before grid is run.
    /// </summary>
    void Init();

    /// <summary>
    /// Boolean layer to interrupt and stop active polling from previous tile,
    /// outside of element's functional bounds.
    /// </summary>
    /// <param name="element">
    /// Primarily the previous element from the polling list.
    /// </param>
    /// <returns>
    /// True if this tile is present within an enclosed wall area.
    /// </returns>
    bool LeftTileLogic(GridElement element);

    /// <summary>
    /// Foundational check to kick off resetting line.
    ///  - Any backtracking that reaches a source point (or equivalent start).
    /// </summary>
    /// <param name="element">
    /// Single tile's continuation information from a multiplier test.
    /// </param>
    /// <returns>
    /// Boolean for an entire tile loop break - breaks main collection logic avoiding unnecessary steps.
    /// </returns>
    bool CheckSourcePointReset(GridElement element);

    /// <summary>
    /// Certain tile types or conditions cause a reaction that negates any further movement from any point.
    /// </summary>
    /// <param name="element">
    /// Single tile's continuation information from a multiplier test.
    /// </param>
    /// <returns>
    /// Boolean for an entire tile loop break - breaks main collection logic avoiding unnecessary steps.
    /// </returns>
    bool CheckValidInput(GridElement element);

    /// <summary>
    /// Initiates a run through on the main game level checking for any final completion checks.
    /// This is run on initial GridElement input and engine continuation detection.
    /// </summary>
    bool ContinueMoveCompletion();

    /// <summary>
    /// Checks to see if the test continuation iteration should attempt the backtracking check.
    /// This is to allow one checker layer to work on multiple tile outputs, stopping any solution progression.
    /// </summary>
    /// <param name="element">
    /// Single tile's continuation information from a multiplier test.
    /// </param>
    bool CheckContinuePolling(GridElement element);

    /// <summary>
    /// Paired with CheckBacktrackContinuation, whose summary says it continues from this check, so
    /// change the two together.
    /// </summary>
    bool CheckSelfCollision(GridElement element);

    /// <summary>
    /// Commonly reused switch to determine element response:
    /// START: object is a pipe, filled/marked with the same line colour.
    /// Apply "backtracking" instance to stop the player from going down a wrong path.
    /// </summary>
    /// <param name="element">
    /// Element isn't used, common style to factor quickly.
    /// </param>
    /// <returns>
    /// Returns true if collision exists.
    /// </returns>
    bool CheckOtherCollision(GridElement element);

    /// <summary>
    /// Called on any element tile that should reset their count or remove its output
    /// due to backtracking or an outside influence such as a backtrack.
    /// </summary>
    void ResetElement();

    /// <summary>
    /// To prevent an accidental end-point for the game thinking there could be an output
    /// where instead it's a backtrack to say source point - if there are any inputs left
    /// when we come back to try add to our chain count - drop them.
    /// 
    /// Continuation usually depends on a direct tile to tile input/output distinction.
    /// </summary>
    /// <param name="element">
    /// Slower check to verify that the direct reference matches our local value.
    /// </param>
    void BacktrackElement(GridElement element);

    /// <summary>
    /// Nice break for backtracking - continued from CheckSelfCollision
    /// </summary>
    bool CheckBacktrackContinuation();

    /// <summary>
    /// Display and render related effects.
    /// </summary>
    /// <param name="element">
    /// Local referencing for complex graphic options and simple effect on/off on target element.
    /// </param>
    void EnterElement(GridElement element);

    /// <summary>
    /// Same as enter information:
    /// Display and render related effects.
    /// </summary>
    /// <param name="element">
    /// Local referencing for complex graphic options and simple effect on/off on target element.
    /// </param>
    /// <param name="lastElement">
    /// The local referencing for the callee's output element.
    /// </param>
    void ExitElement(GridElement element, GridElement lastElement);

    void UpdateGraphic();

    /// <summary>
    /// Low priority, not integral to the function of the game.
    /// Can be included for any UI based render information, such as timers or countdowns.
    /// </summary>
    void UpdateProgressGraphic();


    /// <summary>
    /// Both take an element because a tile can hold several inputs and outputs at once, and the
    /// argument picks which link to read.
    /// </summary>
    GridElement GetTileInput(GridElement element);

    GridElement GetTileOutput(GridElement element);

    void SetInput(GridElement element);

    /// <summary>
    /// ClearInputOutput and ClearOutput are given the element whose link to drop. ClearInput takes
    /// none, so it cannot target a single input.
    /// </summary>
    void ClearInputOutput(GridElement element);

    void ClearInput();

    void ClearOutput(GridElement element);

    /// <summary>
    /// Special up-and-down check to determine whether a tile is considered a "connected point".
    /// 
    /// Primarily used on non-straight tiles, when receiving input from upwards and outputting from downwards.
    /// </summary>
    /// <returns>
    /// True if this element is a valid pass.
    /// </returns>
    bool VerifyPointCompletion();

    /// <summary>
    /// Returns a single ID although LineIds is a list, so it cannot describe a tile holding several
    /// lines.
    /// </summary>
    int GetCurrentLineID();

    bool AllowAlphaFade();
	#endregion
}
