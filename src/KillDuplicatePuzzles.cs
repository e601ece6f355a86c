using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class KillDuplicatePuzzles : MonoBehaviour
{
    string FolderPath { get { return Application.dataPath + "/DevTools/ProceduralGenerator/GeneratedLevels"; } }
    List<List<List<IntVector2>>> loadedPuzzles = new List<List<List<IntVector2>>>();

    // Use this for initialization
    void Start()
    {
        int guard = 0;
        string[] paths = Directory.GetFiles(FolderPath, "*.bytes");
        for (int i = 0; i < paths.Length; i++)
        {
            PuzzleData puzzle = FileIO.Deserialize<PuzzleData>(File.ReadAllBytes(paths[i]));
            // List Contains compares line lists with their default equality, so a freshly
            // deserialised puzzle is matched only if that comparison holds for distinct instances.
            if (loadedPuzzles.Contains(puzzle.lineData))
            {
                File.Delete(paths[i]);
                guard++;
            }
            else
            {
                loadedPuzzles.Add(puzzle.lineData);
            }
        }
        // guard counts the files deleted in this pass.
        Debug.Log("Removes " + guard + " duplicates");
    }
}
