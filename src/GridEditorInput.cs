/*
 * Turns mouse clicks on grid squares into edits of EditorGridInfo, choosing the edit by
 * inputIndex, which GridEditorControl sets from its buttons. A press raycasts to the
 * EditorGridSquare on the hit collider and runs the chosen mode once, and most modes then set
 * inputIndex back to 0. In path mode 3, each frame the button is held adds the square under the
 * cursor. Releasing the button ends every mode except bridge mode 5.
 */
using UnityEngine;


public class GridEditorInput : MonoBehaviour 
{
    private Ray _ray;
    private RaycastHit _hit;

    public EditorGridInfo gridInfo;
    public GridEditorUI gridEditorUI;
    public int inputIndex;


    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(_ray, out _hit))
            {
                EditorGridSquare tempSq = _hit.transform.GetComponent<EditorGridSquare>();

                // Only the frame of the press reaches this switch; modes 1, 2, 4 and 100 act once
                // and then return to idle.
                switch (inputIndex)
                {
                    case 1:
                        // A start point is placed only on a square that no line occupies.
                        if(gridInfo.CheckOccupiedSpot(tempSq) == EditorGridInfo._FREE)
                            gridInfo.AddStartPoint(tempSq);

                        inputIndex = 0;
                        break;

                    case 2:
                        // An end point needs a square free of any path that is not the current
                        // line's start point. After a click, end points are cleaned whenever the
                        // line is multi-ended.
                        if (gridInfo.CheckOccupiedPath(tempSq) == EditorGridInfo._FREE 
                            && tempSq && gridInfo.Lines[gridInfo.globalIndex].startPoint != tempSq)
                            gridInfo.AddEndPoint(tempSq);

                        if (gridInfo.CheckIfMultiEnd())
                        {
                            gridInfo.CleanEndPoints();
                        }
                        inputIndex = 0;
                        break;

                    case 3:
                        // Clicking the current line's own start or end leaves the path unchanged,
                        // as does a collider that is no square.
                        if (tempSq == null)
                            break;
                        if (tempSq.isStart && tempSq.lineId == gridInfo.globalIndex)
                        {
                            Debug.Log("Hit the start");
                        }
                        else if (tempSq.isEnd && (tempSq.lineId == gridInfo.globalIndex || tempSq.secondaryLineId == gridInfo.globalIndex))
                        {
                            Debug.Log("Hit the end");
                        }
                        else
                        {
                            
                             gridInfo.AddSolutionPath(tempSq, false );
                        }
                        
                        break;

                    case 4:
                        // Collectables go only on squares of the current line that are not
                        // critical points, and never while the line is multi-ended.
                        if (gridInfo.CheckOccupiedSpot(tempSq) == gridInfo.globalIndex
                            && !gridInfo.CheckCriticalPoint(tempSq) && !gridInfo.CheckIfMultiEnd())
                            gridInfo.AddCollectionPoint(tempSq);

                        inputIndex = 0;
                        break;

                    case 5:
                        // Bridges go only on squares with no line, and the mode stays active so
                        // that several bridges can be placed.
                        if(tempSq.lineId == EditorGridInfo._FREE)
                            gridInfo.AddBridgPoint(tempSq);

                        break;

                    case 6:
                        gridInfo.ClearSolutionPath();
                        inputIndex = 0;
                        break;

                    case 100:
                        // Clicking any occupied square makes its line the current one, then
                        // refreshes the background and panel and hides the solution helpers.
                        if (gridInfo.CheckOccupiedSpot(tempSq) != EditorGridInfo._FREE)
                        {
                            gridInfo.globalIndex = tempSq.lineId;
                            gridInfo.UpdateBackground();
                            gridEditorUI.OpenLineAddPanel();
                            gridInfo.SetSolutionHelpers(false);
                        }
                            

                        inputIndex = 0;
                        break;


                }
            }
        }
        if(Input.GetMouseButtonUp(0) && inputIndex != 5)
        {
            // Releasing the button ends any mode but bridges, so path drawing lasts for one drag only.
            inputIndex = 0;
        }

        //--------------This allows you to drag for better drawing of sol path--------
        if (Input.GetMouseButton(0) && inputIndex == 3)
        {
            // Holding the button repeats the mode 3 checks every frame, so dragging across squares
            // extends the path; passing back over the line's own start or end adds nothing.
            _ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(_ray, out _hit))
            {
                EditorGridSquare tempSq = _hit.transform.GetComponent<EditorGridSquare>();
                // A collider that is no square adds nothing; nothing follows it in this frame.
                if (tempSq == null)
                    return;
                if (tempSq.isStart && tempSq.lineId == gridInfo.globalIndex)
                {
                    Debug.Log("Hit the start");
                }
                else if (tempSq.isEnd && (tempSq.lineId == gridInfo.globalIndex || tempSq.secondaryLineId == gridInfo.globalIndex))
                {
                    Debug.Log("Hit the end");
                }
                else
                {

                    gridInfo.AddSolutionPath(tempSq, false);
                }
            }



        }
    }
}
