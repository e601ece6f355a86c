/*
 * Provides square grid transforms on flat int arrays stored row by row, with cell (x, y) at x + y
 * * size. Each transform takes the side as the truncated square root of the length and fills a new
 * array, leaving its input untouched, so calls can be chained. Applied to BlankMatrix, they give
 * position maps, and StringRepresentation prints one row per line.
 */
using System;
using UnityEngine;

namespace MatrixManipulation
{
    public class Matrix
    {
        /// <summary>
        /// Identity layout of size by size cells, stored row by row, where each entry holds its own
        /// index.
        /// </summary>
        public static int[] BlankMatrix(int size)
        // Blank matrix, as a connection chain.
        {
            // To make it readable:
            // 0,  1,  2,  3,
            // 4,  5,  6,  7,
            // 8,  9,  10, 11,
            // 12, 13, 14, 15            
            int[] matrix = new int[size * size];
            for (int i = 0; i < matrix.Length; i++)
            {
                matrix[i] = i;
            }
            return matrix;
        }

        private static int Index(int x, int y, int size)
        {
            return x + y * size;
        }


        public static string StringRepresentation(int[] input)
        {
            // Cells are separated by commas and a newline follows every size-th value, so a 2 by 2
            // grid prints as two lines.
            int size = (int)Mathf.Sqrt(input.Length);
            string s = string.Empty;

            for (int i = 0; i < input.Length; i++)
            {
                s += input[i];
                if ((i + 1) % size == 0)
                {
                    s += "\n";
                }
                else
                {
                    s += ", ";
                }
            }

            return s;
        }

        public static int[] Rotate180(int[] input)
        {
            int size = (int)Mathf.Sqrt(input.Length);
            int[] output = new int[input.Length];

            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    // Each cell takes the value from the point mirrored through the centre; with
                    // size 3, (0,0) reads (2,2).
                    output[Index(x, y, size)] = input[Index(size - x - 1, size - y - 1, size)];
                }
            }

            return output;
        }

        public static int[] Rotate90(int[] input)
        {
            int size = (int)Mathf.Sqrt(input.Length);
            int[] output = new int[input.Length];

            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    // Cell (x, y) reads input (y, size-x-1); with a size 2 blank input [0,1,2,3],
                    // the output is [2,0,3,1].
                    output[Index(x, y, size)] = input[Index(y, size - x - 1, size)];
                }
            }

            return output;
        }

        public static int[] Rotate270(int[] input)
        {
            int size = (int)Mathf.Sqrt(input.Length);
            int[] output = new int[input.Length];

            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    // Cell (x, y) reads input (size-y-1, x); with a size 2 blank input [0,1,2,3],
                    // the output is [1,3,0,2].
                    output[Index(x, y, size)] = input[Index(size - y - 1, x, size)];
                }
            }

            return output;
        }

        public static int[] FlipHorizontally(int[] input)
        {
            int size = (int)Mathf.Sqrt(input.Length);
            int[] output = new int[input.Length];

            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    // Columns are reversed within each row, so a 3-wide row 0,1,2 becomes 2,1,0.
                    output[Index(x, y, size)] = input[Index(size - x - 1, y, size)];
                }
            }

            return output;
        }

        public static int[] FlipVertically(int[] input)
        {
            int size = (int)Mathf.Sqrt(input.Length);
            int[] output = new int[input.Length];

            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    // Rows are reversed while columns stay in place, so the first row becomes the
                    // last.
                    output[Index(x, y, size)] = input[Index(x, size - y - 1, size)];
                }
            }

            return output;
        }
    }
}
