using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class KillDuplicatePuzzles : MonoBehaviour
{
    string FolderPath { get { return Application.dataPath + "/DevTools/ProceduralGenerator/GeneratedLevels"; } }
    List<List<List<IntVector2>>> loadedPuzzles = new List<List<List<IntVector2>>>();

    // Use this for initialization
    void Start()
    {
        int removed = 0;
        string[] paths = Directory.GetFiles(FolderPath, "*.bytes");
        for (int i = 0; i < paths.Length; i++)
        {
            PuzzleData puzzle = FileIO.Deserialize<PuzzleData>(File.ReadAllBytes(paths[i]));
            // A duplicate has the same lines, cell for cell, as a puzzle loaded before it.
            if (loadedPuzzles.Exists(lines => lines.Count == puzzle.lineData.Count
                && lines.Zip(puzzle.lineData, (a, b) => a.SequenceEqual(b)).All(same => same)))
            {
                File.Delete(paths[i]);
                removed++;
            }
            else
            {
                loadedPuzzles.Add(puzzle.lineData);
            }
        }
        // removed counts the files deleted in this pass.
        Debug.Log("Removes " + removed + " duplicates");
    }
}
