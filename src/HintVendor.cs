/*
 * Chooses a line of the current puzzle to reveal, either as a penalised hint or as the tutorial
 * line. LinkVenderToPuzzle must be called first to store the plan and the flat cell array, since
 * every other method reads those statics. A line qualifies when its tiles, walked from its first
 * point, are not all filled with that line. Among qualifying lines the longest is picked. Its
 * coordinates are then turned into cells in row-major order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class HintVendor
{
    private static PuzzleData puzzlePlan;
    private static GridElement[] grid;

    public static void LinkVenderToPuzzle(PuzzleData plan, GridElement[] cells)
    {
        puzzlePlan = plan;
        grid = cells;
    }

    public static void ShowHint()
    {
        List<IntVector2> path = SelectHintPath();
        List<GridElement> hintPath = new List<GridElement>();
        for (int i = 0; i < path.Count; i++)
        {
            hintPath.Add(grid[TranslateIndex(path[i], puzzlePlan.gridSize.x)]);
        }
        // The eligibility check needs the path length, so it comes after the path is built; the
        // penalty, the drawing and the achievement happen only when it passes.
        if (!Puzzle.Instance.CheckHintEligability(hintPath.Count))
        {
            return;
        }
        Puzzle.Instance.EnforceTimePenalty();
        GridInput.Instance.DrawHintPath(hintPath);
        AchievementTriggers.ProgressHintsUsed();
    }

    /// <summary>
    /// Same selection as ShowHint but with no eligibility check, penalty or achievement.
    /// </summary>
    public static List<GridElement> GetTutorialLine()
    {
        List<IntVector2> path = SelectHintPath();
        List<GridElement> hintPath = new List<GridElement>();
        for (int i = 0; i < path.Count; i++)
        {
            hintPath.Add(grid[TranslateIndex(path[i], puzzlePlan.gridSize.x)]);
        }
        return hintPath;
    } 

    private static List<IntVector2> SelectHintPath()
    {
        List<List<IntVector2>> validPaths = FindValidHintPaths();
        return FindLongestPath(validPaths);
    }

    private static List<List<IntVector2>> FindValidHintPaths()
    {
        List<List<IntVector2>> validPaths = new List<List<IntVector2>>();
        for (int i = 0; i < puzzlePlan.lineData.Count; i++)
        {
            int lineProgress = 0;
            // Counts only the filled prefix: the first tile not carrying this line stops the scan.
            // Example: a 5-tile line whose first three tiles are filled gives lineProgress 3,
            // under 5, so the line qualifies.
            for (int j = 0; j < puzzlePlan.lineData[i].Count; j++)
            {
                int linePoint = TranslateIndex(puzzlePlan.lineData[i][j], puzzlePlan.gridSize.x);
                if (TileCorrectlyFilled(linePoint, i))
                {
                    lineProgress++;
                }
                else
                {
                    break;
                }
            }
            if (lineProgress < puzzlePlan.lineData[i].Count)
            {
                validPaths.Add(puzzlePlan.lineData[i]);
            }
        }
        return validPaths;
    }

    private static bool TileCorrectlyFilled(int linePoint, int lineId)
    {
        // For end tiles the check does not read their own line ids; they count as filled when any
        // non-null input tile carries the line.
        if (grid[linePoint].node.GetType() == typeof(GridEndElement) || grid[linePoint].node.GetType() == typeof(GridMultiEndElement))
        {
            bool correct = false;
            for (int m = 0; m < grid[linePoint].node.TileInputs.Count; m++)
            {
                if (grid[linePoint].node.TileInputs[m] != null)
                {
                    correct = correct || grid[linePoint].node.TileInputs[m].node.LineIds.Contains(lineId);
                }
            }
            return correct;
        }
        return grid[linePoint].node.LineIds.Contains(lineId);
    }

    private static List<IntVector2> FindShortestPath(List<List<IntVector2>> paths)
    {
        // Indexes paths[0] directly, so an empty list throws ArgumentOutOfRangeException.
        List<IntVector2> shortestPath = paths[0];

        for (int i = 1; i < paths.Count; i++)
        {
            if (paths[i].Count < shortestPath.Count)
            {
                shortestPath = paths[i];
            }
        }
        return shortestPath;
    }

    private static List<IntVector2> FindLongestPath(List<List<IntVector2>> paths)
    {
        if (paths.Count == 0)
        {
            // Reached when every line is already complete; ShowHint and GetTutorialLine pass this
            // exception on to their callers.
            throw new Exception("Hint Not Found Exception - No valid Hint paths found");
        }
        List<IntVector2> longestPath = paths[0];

        for (int i = 1; i < paths.Count; i++)
        {
            // Strictly greater, so among lines of equal length the earliest in lineData wins.
            if (paths[i].Count > longestPath.Count)
            {
                longestPath = paths[i];
            }
        }
        return longestPath;
    }

    /// <summary>
    /// Row-major index. Example: coord (2,3) with gridWidth 5 gives 3*5 + 2 = 17.
    /// </summary>
    private static int TranslateIndex(IntVector2 coord, int gridWidth)
    {
        return ((coord.y * gridWidth) + coord.x);
    }
}
