/*
 * Drives the level editor from UI buttons. It builds grids from a typed size or a saved size, and
 * loads puzzle assets into EditorGridInfo. It also sets the shared inputIndex on GridEditorInput,
 * which picks what the next mouse press does. Scene reloads carry a flag and the last typed width
 * through PlayerPrefs, so Start can rebuild the grid after RestartWithReload.
 */
using UnityEngine;
using UnityEngine.UI;


public class GridEditorControl : MonoBehaviour 
{
    public GridEditorUI gridEditorUI;
    public EditorGridInfo editorGridInfo;
    public GridEditorInput input;

    public Grid grid;



    /// <summary>
    /// A size of 0 takes the width and height from the UI fields and stores the width as GridSize;
    /// any other size builds a square grid, as Start does after a reload.
    /// </summary>
    public void InitialiseGrid(int size = 0)
    {

        Debug.Log("ayeeee");
        GridElement[] gridElements;
        if (size == 0)
        {
            gridElements = grid.CreateEditorGrid(GetIntValue(gridEditorUI.widthInput.text), GetIntValue(gridEditorUI.heightInput.text));
            PlayerPrefs.SetInt("GridSize", GetIntValue(gridEditorUI.widthInput.text));

        }
        else
        {

            gridElements = grid.CreateEditorGrid(size, size);
        }
        // The background is built from the new elements before EditorGridInfo is initialised, the
        // same order LoadLevel uses.
        BackgroundBuilder.Instance.BuildBackgroundGrid(gridElements);
        gridEditorUI.OpenAddPanel();
        editorGridInfo.InitialiseGrid();

    }

    public bool LoadLevel(int map, int quest,  int index){
        // The resource path joins the three numbers, so map 1, quest 2, index 3 reads
        // Levels/level_1_2_3; a missing asset returns false before any grid is built.
        TextAsset result = Resources.Load<TextAsset>("Levels/level_" + map + "_" + quest +"_"+ index);
		
		if(result == null){
			return false;
		}

		PuzzleData puzzleData = FileIO.Deserialize<PuzzleData>(result.bytes, true);

		GridElement[] gridElements = grid.CreateEditorGrid(puzzleData.gridSize.x, puzzleData.gridSize.y);
        BackgroundBuilder.Instance.BuildBackgroundGrid(gridElements);
        gridEditorUI.OpenAddPanel();
		editorGridInfo.InitialiseGrid();
		// Existing lines are written only after InitialiseGrid has prepared the new grid.
		editorGridInfo.BuildExistingGrid(puzzleData);
        return true;
		
    }

    public void LoadLevel(){
        LoadLevel(GetIntValue(gridEditorUI.map.text),GetIntValue(gridEditorUI.quest.text),  GetIntValue(gridEditorUI.level.text));
    }

    public void AddLine()
    {
        editorGridInfo.AddLine();
        gridEditorUI.OpenLineAddPanel();
    }



    public void AddStartPoint()
    {
        ClearSolutionGuide();
        // GridEditorInput.Update reads these mode numbers: 1 start, 2 end, 3 path, 4 collectable,
        // 5 bridge, 100 line switch, 0 idle.
        input.inputIndex = 1;
    }

    public void AddEndPoint()
    {
      
        input.inputIndex = 2;
    }

    public void AddSolutionPath()
    {
        editorGridInfo.PossibleSquares();
        input.inputIndex = 3;
    }

    public void AddCollectionPoint()
    {
        ClearSolutionGuide();
        input.inputIndex = 4;
    }

    public void AddBridgePoint()
    {
        input.inputIndex = 5;
    }


    public void Reset()
    {
      
		PlayerPrefs.SetInt ("RestartReload", 0);
        Application.LoadLevel(Application.loadedLevel);
    }

    public void RestartWithReload(){
		PlayerPrefs.SetInt ("RestartReload", 1);
		Application.LoadLevel (Application.loadedLevel);
    }
    
	/// <summary>
	/// The flag is cleared before rebuilding, so the grid is rebuilt only once per
	/// RestartWithReload; Reset writes 0, so a plain reload leaves the grid unbuilt.
	/// </summary>
	void Start(){
		if (PlayerPrefs.GetInt ("RestartReload") == 1) {
			PlayerPrefs.SetInt ("RestartReload", 0);
			InitialiseGrid (PlayerPrefs.GetInt ("GridSize"));
        }
	}

    public void ClearPath()
    {
        ClearSolutionGuide();
        editorGridInfo.ClearSolutionPath();
    }

    public void SwitchID()
    {
        ClearSolutionGuide();
        input.inputIndex = 100;
    }




    int GetIntValue(string field)
    {
        // Parses as a float and then truncates, so "7.9" gives 7; an empty or non-numeric field
        // throws a FormatException.
        return (int)float.Parse(field);
    }

    public void UpdateGlobalIndex()
    {
        editorGridInfo.globalIndex = GetIntValue(gridEditorUI.globalIndex.text);
    }

    public void DeleteLine()
    {
        ClearSolutionGuide();
        editorGridInfo.DeleteLine(editorGridInfo.globalIndex);
        gridEditorUI.OpenAddPanel();
    }

    public void ChangeBackgroundColour(Color32 color)
    {
        gridEditorUI.backingSprite.color = color;
    }

    public void ClearSolutionGuide()
    {
        editorGridInfo.SetSolutionHelpers(false);
    }

    public void ToggleActiveLines()
    {
        editorGridInfo.ToggleActiveLines();
    }

    public void SetSaveIndex()
    {
        input.inputIndex = 0;
    }


    public string GetTutorialStatus()
    {
        return gridEditorUI.isTutorial.text;
    }



}
