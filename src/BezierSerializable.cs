/// <summary>
/// Serializable pair of arrays: serializable points and the int array modeIndexs.
/// </summary>
[System.Serializable]
public struct BezierSerializable
{
    public Vector3Serializable[] points;
    public int[] modeIndexs;
}
