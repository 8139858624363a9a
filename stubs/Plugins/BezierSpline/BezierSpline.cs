// Stand-in for the Bezier spline plug-in: BezierSpline, a component holding a chain of cubic Bezier
// curves (control points p0 p1 p2 p3, then two handles and an end point per further curve, in local
// space of its transform) and one rotation per curve end. Positions are returned in world space.
using UnityEngine;

public class BezierSpline : MonoBehaviour
{
	[SerializeField]
	Vector3[] points = new Vector3[] { new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(3f, 0f, 0f), new Vector3(4f, 0f, 0f) };

	[SerializeField]
	Quaternion[] rotations = new Quaternion[] { Quaternion.identity, Quaternion.identity };

	public int ControlPointCount { get { return points.Length; } }

	public int ControlPointRotationCount { get { return rotations.Length; } }

	// Number of cubic curves in the chain.
	int CurveCount { get { return points.Length < 4 ? 0 : (points.Length - 1) / 3; } }

	/// <summary>Sets a control point from a world-space position.</summary>
	public void SetControlPoint(int index, Vector3 point)
	{
		points[index] = transform.InverseTransformPoint(point);
	}

	public void SetControlPointRotation(int index, Quaternion rotation)
	{
		rotations[index] = rotation;
	}

	/// <summary>World position at t (0 = start of the first curve, 1 = end of the last).</summary>
	public Vector3 GetPoint(float t)
	{
		int curves = CurveCount;
		if (curves == 0) return points.Length > 0 ? transform.TransformPoint(points[0]) : transform.position;
		float local;
		int i = 3 * Section(t, curves, out local);
		return transform.TransformPoint(Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], local));
	}

	/// <summary>
	/// Rotation at t, by section: within the curve that t falls on, from that curve's start rotation to
	/// its end rotation.
	/// </summary>
	public Quaternion GetRotation(float t)
	{
		int curves = CurveCount;
		if (rotations.Length == 0) return Quaternion.identity;
		if (curves == 0 || rotations.Length == 1) return rotations[0];
		float local;
		int section = Section(t, curves, out local);
		int from = Mathf.Min(section, rotations.Length - 1);
		int to = Mathf.Min(section + 1, rotations.Length - 1);
		return Quaternion.Slerp(rotations[from], rotations[to], local);
	}

	/// <summary>
	/// Rotation at t spread evenly over the rotation points, whatever the curves: t 0 is the first
	/// rotation, t 1 the last.
	/// </summary>
	public Quaternion GetRotation01(float t)
	{
		if (rotations.Length == 0) return Quaternion.identity;
		if (rotations.Length == 1) return rotations[0];
		float local;
		int section = Section(t, rotations.Length - 1, out local);
		return Quaternion.Slerp(rotations[section], rotations[section + 1], local);
	}

	// Which of count equal sections t (clamped to 0..1) falls on, and where within it (0..1).
	static int Section(float t, int count, out float local)
	{
		t = Mathf.Clamp01(t);
		if (t >= 1f)
		{
			local = 1f;
			return count - 1;
		}
		float scaled = t * count;
		int section = (int)scaled;
		local = scaled - section;
		return section;
	}
}
