using UnityEngine;

/// <summary>
/// A path of cubic Bezier curves in the space of its transform: the first point, then three points
/// for each curve (two handles and the curve's end).
/// </summary>
public class BezierSpline : MonoBehaviour
{
	[SerializeField]
	Vector3[] _points;

	public int CurveCount
	{
		get { return (_points.Length - 1) / 3; }
	}

	/// <summary>
	/// The world point at t along the whole path; t is clamped to 0..1.
	/// </summary>
	public Vector3 GetPoint(float t)
	{
		int i;
		if (t >= 1f)
		{
			t = 1f;
			i = _points.Length - 4;
		}
		else
		{
			t = Mathf.Clamp01(t) * CurveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		return transform.TransformPoint(Bezier(_points[i], _points[i + 1], _points[i + 2], _points[i + 3], t));
	}

	static Vector3 Bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float u = 1f - t;
		return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
	}
}
