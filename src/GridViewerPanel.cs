using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using System.IO;

public class GridViewerPanel : MonoBehaviour
{
    int index = 0;
    public Text text;

    string FolderPath { get { return Application.dataPath + "/DevTools/ProceduralGenerator/GeneratedLevels"; } }
    /// <summary>
    /// Re-listed on every access, so Max and Files always follow deletions; sorted by name, as not every system
    /// lists a folder in that order.
    /// </summary>
    private string[] Files { get { return Directory.GetFiles(FolderPath, "*.bytes").OrderBy(f => f).ToArray(); } }
    int Max { get { return Files.Length - 1; } }
    string loadedPuzzle;

    // Use this for initialization
    void Start()
    {
        LoadPuzzle();
    }

    public void OffsetPuzzle(int offset)
    {
        // An empty folder makes Max -1, and the clamp then yields -1; LoadPuzzle then loads nothing.
        index = Mathf.Clamp(index + offset, 0, Max);
        LoadPuzzle();
    }

    void LoadPuzzle()
    {
        if (Max < 0)
        {
            return;
        }
        loadedPuzzle = Files[index];
        PuzzleData puzzle = FileIO.Deserialize<PuzzleData>(File.ReadAllBytes(loadedPuzzle));

        List<int> blockedPoints = FindEmptyPoints(puzzle);

        GridViewer.Instance.Loadlevel(puzzle, blockedPoints, advanced:true);

        // Splits on either separator, so only the file name is shown.
        string[] fileSplit = loadedPuzzle.Split('\\', '/');
        text.text = "Index: " + index + " " + fileSplit.Last();
    }

    /// <summary>
    /// Every cell that no line passes through is treated as blocked; a cell listed twice is only
    /// removed once, which is harmless.
    /// </summary>
    List<int> FindEmptyPoints(PuzzleData data)
    {
        List<int> points = new List<int>();
        for (int i = 0; i < data.gridSize.x * data.gridSize.y; i++)
        {
            points.Add(i);
        }

        for (int i = 0; i < data.lineData.Count; i++)
        {
            for (int j = 0; j < data.lineData[i].Count; j++)
            {
                IntVector2 point = data.lineData[i][j];
                points.Remove((point.y * data.gridSize.x) + point.x);
            }
        }

        return points;
    }

    public void Delete()
    {
        File.Delete(loadedPuzzle);
        // Keeps the index within range after the file list shrinks, so deleting the last file
        // shows the new last one; deleting the only file leaves the folder empty and nothing loads.
        index = Mathf.Clamp(index, 0, Max);
        LoadPuzzle();
    }
}
