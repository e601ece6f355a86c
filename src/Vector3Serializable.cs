/// <summary>
/// A Vector3 as plain serializable fields, for stored path data.
/// </summary>
[System.Serializable]
public struct Vector3Serializable
{
    public float x;
    public float y;
    public float z;
}
