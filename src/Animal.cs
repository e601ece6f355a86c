/// <summary>
/// One animal's data for walking a line: its id, its speed in tiles per half second, the Euler
/// angles it faces when moving up, down, left and right, and its scale on the watch.
/// </summary>
[System.Serializable]
public class Animal
{
    public int id;
    public float speed = 1f;
    public float[] upRot = new float[3];
    public float[] downRot = new float[3];
    public float[] leftRot = new float[3];
    public float[] rightRot = new float[3];
    public float watchScale = 1f;
}
