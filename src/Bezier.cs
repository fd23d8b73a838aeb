using UnityEngine;

/// <summary>
/// Quadratic Bezier curve through p0 and p2, pulled toward p1; t runs from 0 to 1.
/// </summary>
public static class Bezier
{
	public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
	{
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;
		return oneMinusT * oneMinusT * p0 + 2f * oneMinusT * t * p1 + t * t * p2;
	}

	/// <summary>
	/// The curve's velocity at t: its direction of travel.
	/// </summary>
	public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, float t)
	{
		return 2f * (1f - t) * (p1 - p0) + 2f * t * (p2 - p1);
	}
}
