/*
 * Scrambles a puzzle in place so a stored level can look different each time it is played. Distort
 * first swaps the sprite ids among themselves, then picks one of twelve layouts: unchanged, a
 * rotation, a flip, or a rotation followed by a flip. It then moves every line point and
 * collection item through a cell-to-cell table built from a transformed identity matrix. The grid
 * is treated as square, with its side taken from gridSize.x.
 */
using System.Collections.Generic;
using MatrixManipulation;
using UnityEngine;

public class DistortPuzzle : MonoBehaviour
{
    public static void Distort(ref PuzzleData puzzle)
    {
        RandomiseSpriteIds(ref puzzle);
        RandomiseLayout(ref puzzle);
    }

    private static void RandomiseLayout(ref PuzzleData puzzle)
    {
        int size = puzzle.gridSize.x;

        // Random.Range with int arguments excludes the upper bound, so layoutCase runs from 0 to
        // 11, and 0 keeps the layout unchanged.
        int layoutCase = Random.Range(0, 12);
        Debug.Log("Distorting puzzle to configuration : " + layoutCase);

        if (layoutCase == 0)
            return;

        // Transforming the identity matrix gives an array whose entry at index i is the cell that
        // cell i is moved to.
        int[] input = Matrix.BlankMatrix(size);
        switch (layoutCase)
        {
            case 1:
                ApplyDistortion(ref puzzle, Matrix.Rotate90(input));
                break;
            case 2:
                ApplyDistortion(ref puzzle, Matrix.Rotate180(input));
                break;
            case 3:
                ApplyDistortion(ref puzzle, Matrix.Rotate270(input));
                break;
            case 4:
                ApplyDistortion(ref puzzle, Matrix.FlipHorizontally(input));
                break;
            case 5:
                ApplyDistortion(ref puzzle, Matrix.FlipVertically(input));
                break;
            case 6:
                ApplyDistortion(ref puzzle, Matrix.FlipHorizontally(Matrix.Rotate90(input)));
                break;
            case 7:
                ApplyDistortion(ref puzzle, Matrix.FlipHorizontally(Matrix.Rotate180(input)));
                break;
            case 8:
                ApplyDistortion(ref puzzle, Matrix.FlipHorizontally(Matrix.Rotate270(input)));
                break;
            case 9:
                ApplyDistortion(ref puzzle, Matrix.FlipVertically(Matrix.Rotate90(input)));
                break;
            case 10:
                ApplyDistortion(ref puzzle, Matrix.FlipVertically(Matrix.Rotate180(input)));
                break;
            case 11:
                ApplyDistortion(ref puzzle, Matrix.FlipVertically(Matrix.Rotate270(input)));
                break;
        }
    }

    private static void ApplyDistortion(ref PuzzleData puzzle, int[] distortionMap)
    {
        Dictionary<IntVector2, IntVector2> conversionTable = CreateConversionTable(distortionMap);
        // Initial positions
        for (int line = 0; line < puzzle.lineData.Count; line++)
        {
            for (int point = 0; point < puzzle.lineData[line].Count; point++)
            {
                // Every point must lie inside the size by size grid; a coordinate with no table
                // entry makes the lookup throw.
                puzzle.lineData[line][point] = conversionTable[puzzle.lineData[line][point]];
            }
        }


        // Collection Items
        if (puzzle.collectionItems == null || puzzle.collectionItems.Count == 0)
            return;

        for (int i = 0; i < puzzle.collectionItems.Count; i++)
        {
            CollectionItem item = puzzle.collectionItems[i];
            // The item is read out, its position is remapped, and it is written back into the list
            // at the same index.
            item.position = conversionTable[item.position];
            puzzle.collectionItems[i] = item;
        }
    }

    private static Dictionary<IntVector2, IntVector2> CreateConversionTable(int[] distortionMap)
    {
        // The side length is recovered from the array length, so 16 entries give 4.
        int size = Mathf.RoundToInt(Mathf.Sqrt(distortionMap.Length));
        Dictionary<IntVector2, IntVector2> table = new Dictionary<IntVector2, IntVector2>();
        for (int i = 0; i < distortionMap.Length; i++)
        {
            // Example with size 2 and the horizontal flip map [1,0,3,2]: index 0 gives (0,0),
            // which maps to (1,0), and index 1 gives (1,0), which maps to (0,0).
            IntVector2 start = CoordFromIndex(i, size);
            IntVector2 end = CoordFromIndex(distortionMap[i], size);
            table.Add(start, end);
        }
        return table;
    }

    private static IntVector2 CoordFromIndex(int index, int size)
    {
        return new IntVector2(index % size, index / size);
    }

    private static void RandomiseSpriteIds(ref PuzzleData puzzle)
    {
        // Clone List
        List<int> spritesClone = puzzle.spriteIds.Clone();

        // The unique ids keep the order in which they first appear and form the pool each distinct
        // id draws its replacement from.
        List<int> uniqueSprites = FindUnique(spritesClone);
        List<int> newSprites = new List<int>();
        for (int i = 0; i < spritesClone.Count; i++)
        {
            // -1 marks a slot that has no new id yet.
            newSprites.Add(-1);
        }

        for (int j = 0; j < spritesClone.Count; j++)
        {
            // Slots already filled because they matched an earlier id are skipped, so each
            // distinct id draws only once.
            if (newSprites[j] >= 0)
                continue;
            int newIndex = Random.Range(0, uniqueSprites.Count);
            int spriteId = uniqueSprites[newIndex];
            // Removing the drawn id stops two distinct ids from getting the same replacement, so
            // the result is a permutation of the unique ids; for example, [4,7,4] may become
            // [7,4,7].
            uniqueSprites.RemoveAt(newIndex);
            newSprites[j] = spriteId;
            for (int k = j + 1; k < spritesClone.Count; k++)
            {
                if (spritesClone[j] == spritesClone[k])
                {
                    newSprites[k] = spriteId;
                }
            }
        }

        puzzle.spriteIds = newSprites;
    }

    private static List<int> FindUnique(List<int> sprites)
    {
        List<int> uniqueSprites = new List<int>();

        for (int i = 0; i < sprites.Count; i++)
        {
            if (!uniqueSprites.Contains(sprites[i]))
                uniqueSprites.Add(sprites[i]);
        }

        return uniqueSprites;
    }


}
