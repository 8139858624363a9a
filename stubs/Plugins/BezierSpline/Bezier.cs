// Stand-in for the Bezier spline plug-in: Bezier, the cubic Bezier curve math.
using UnityEngine;

public static class Bezier
{
	/// <summary>The point at t (clamped to 0..1) on the cubic curve from p0 to p3 with handles p1 and p2.</summary>
	public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		t = Mathf.Clamp01(t);
		float u = 1f - t;
		return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
	}
}
