/// <summary>
/// Holds four Euler-angle arrays, one per facing direction, storing the references passed in
/// without copying.
/// </summary>
public class PathRotation
{
    public float[] RightRotation;
    public float[] LeftRotation;
    public float[] UpRotation;
    public float[] DownRotation;

    public PathRotation(float[] right, float[] left, float[] up, float[] down)
    {
        RightRotation = right;
        LeftRotation = left;
        UpRotation = up;
        DownRotation = down;
    }
}
