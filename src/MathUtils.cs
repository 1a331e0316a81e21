/*
 * Small 2D vector helpers: rotation about the origin, plus distance and near-equality checks on
 * the x and y components.
 */
using UnityEngine;

public static class MathUtils
{
	/// <summary>
	/// Standard rotation with the angle in radians; z is left at 0. Rotating (1, 0) by π/2 gives
	/// about (0, 1).
	/// </summary>
	public static Vector3 RotateVectorIn2D(Vector3 vector, float angle)
	{
		return new Vector3()
		{
			x = vector.x * Mathf.Cos(angle) - vector.y * Mathf.Sin(angle),
			y = vector.x * Mathf.Sin(angle) + vector.y * Mathf.Cos(angle)
		};
	}

	public static bool ArePointsAlmostEqual(Vector3 firstPoint, Vector3 secondPoint)
	{
		// Uses full 3D distance with a fixed tolerance of 0.01.
		return Vector3.Distance(firstPoint, secondPoint) <= 0.01f;
	}

	public static bool Are2DPointsAlmostEqual(Vector2 firstPoint, Vector2 secondPoint)
	{
		return Are2DPointsAlmostEqual(firstPoint, secondPoint, 0.01f);
	}

	/// <summary>
	/// Ignores z even though it takes Vector3; Vector2 arguments convert implicitly.
	/// </summary>
	public static float GetSquaredDistance(Vector3 firstVector, Vector3 secondVector)
	{
		return Mathf.Pow(secondVector.x - firstVector.x, 2) +
			   Mathf.Pow(secondVector.y - firstVector.y, 2);
	}

	public static float GetDistance(Vector2 firstVector, Vector2 secondVector)
	{
		return Mathf.Pow(Mathf.Pow(secondVector.x - firstVector.x, 2) +
					   Mathf.Pow(secondVector.y - firstVector.y, 2), 0.5f);
	}

	/// <summary>
	/// Squared mode compares against threshold squared and skips the square root. With a threshold
	/// of 0.01, points 0.005 apart give 0.000025 ≤ 0.0001, so they count as equal.
	/// </summary>
	public static bool Are2DPointsAlmostEqual(Vector2 firstPoint, Vector2 secondPoint, float threshold, bool useSquaredDistance = true)
	{
		if(!useSquaredDistance)
		{
			return Vector2.Distance(firstPoint, secondPoint) <= threshold;
		}
		else
		{
			return GetSquaredDistance(firstPoint, secondPoint) <= (threshold * threshold);
		}
	}
}
