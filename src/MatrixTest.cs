/*
 * Logs a 5 by 5 identity matrix and its vertical flip at start-up, one row per line.
 */
using UnityEngine;

public class MatrixTest : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        int[] blank = MatrixManipulation.Matrix.BlankMatrix(5);
        Debug.Log(MatrixManipulation.Matrix.StringRepresentation(blank));
        Debug.Log(MatrixManipulation.Matrix.StringRepresentation(MatrixManipulation.Matrix.FlipVertically(blank)));
    }
}
