using UnityEngine;

/// <summary>
/// Cubic curves joined end to end, control points in local space: curve i uses points 3i to 3i+3,
/// so points holds 3 * curves + 1 entries. A looping spline ends where it starts. t runs from 0 to
/// 1 over the whole spline.
/// </summary>
public class BezierSpline : MonoBehaviour
{
	public Vector3[] points;

	[SerializeField]
	private bool _loop;

	public bool Loop
	{
		get { return _loop; }
	}

	public int CurveCount
	{
		get { return (points.Length - 1) / 3; }
	}

	public Vector3 GetPoint(float t)
	{
		int i = GetCurveStart(ref t);
		return transform.TransformPoint(Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t));
	}

	public Vector3 GetVelocity(float t)
	{
		int i = GetCurveStart(ref t);
		return transform.TransformPoint(Bezier.GetFirstDerivative(points[i], points[i + 1], points[i + 2], points[i + 3], t)) - transform.position;
	}

	public Vector3 GetDirection(float t)
	{
		return GetVelocity(t).normalized;
	}

	/// <summary>
	/// Turns the spline's t into the first point of its curve and the t within that curve; e.g.
	/// with two curves 0.75 is the middle of the second one.
	/// </summary>
	private int GetCurveStart(ref float t)
	{
		int curve;
		if (t >= 1f)
		{
			t = 1f;
			curve = CurveCount - 1;
		}
		else
		{
			t = Mathf.Clamp01(t) * CurveCount;
			curve = (int)t;
			t -= curve;
		}
		return curve * 3;
	}
}
