/*
 * Evaluates cubic curves through 3D points: a Hermite segment from two points and their tangents,
 * and a Catmull-Rom segment from four points. LerpCatmull walks a closed loop of points with
 * Catmull-Rom, using the integer part of its position as the segment index and the fraction as
 * progress within that segment.
 */
using UnityEngine;

public static class Spline
{
	/// <summary>
	/// Performs a cubic Hermite spline interpolation.
	/// </summary>
	/// <remarks>
	/// Source: http://en.wikipedia.org/wiki/Cubic_Hermite_spline
	/// </remarks>
	public static Vector3 Hermite(Vector3 value1, Vector3 tangent1, Vector3 value2, Vector3 tangent2, float amount)
	{
		float squared = amount * amount;
		float cubed = amount * squared;
		// These are the four basis weights for amount t. At t = 0 only part1 is 1, and at t = 1
		// only part2 is 1, so the curve starts at value1 and ends at value2.
		float part1 = (2.0f * cubed) - (3.0f * squared) + 1.0f;
		float part2 = (-2.0f * cubed) + (3.0f * squared);
		float part3 = cubed - (2.0f * squared) + amount;
		float part4 = cubed - squared;

		Vector3 vector;
		vector.x = (((value1.x * part1) + (value2.x * part2)) + (tangent1.x * part3)) + (tangent2.x * part4);
		vector.y = (((value1.y * part1) + (value2.y * part2)) + (tangent1.y * part3)) + (tangent2.y * part4);
		vector.z = (((value1.z * part1) + (value2.z * part2)) + (tangent1.z * part3)) + (tangent2.z * part4);
		return vector;
	}

	/// <summary>
	/// Interpolates along a catmull curve
	/// </summary>
	public static Vector3 CatmullRom(Vector3 value1, Vector3 value2, Vector3 value3, Vector3 value4, float amount)
	{
		float squared = amount * amount;
		float cubed = amount * squared;
		Vector3 vector;

		// The segment runs from value2 at amount 0 to value3 at amount 1; value1 and value4 only
		// shape the tangents.
		vector.x = 0.5f * ((((2.0f * value2.x) + ((-value1.x + value3.x) * amount)) +
		(((((2.0f * value1.x) - (5.0f * value2.x)) + (4.0f * value3.x)) - value4.x) * squared)) +
		((((-value1.x + (3.0f * value2.x)) - (3.0f * value3.x)) + value4.x) * cubed));

		vector.y = 0.5f * ((((2.0f * value2.y) + ((-value1.y + value3.y) * amount)) +
		(((((2.0f * value1.y) - (5.0f * value2.y)) + (4.0f * value3.y)) - value4.y) * squared)) +
		((((-value1.y + (3.0f * value2.y)) - (3.0f * value3.y)) + value4.y) * cubed));

		vector.z = 0.5f * ((((2.0f * value2.z) + ((-value1.z + value3.z) * amount)) +
		(((((2.0f * value1.z) - (5.0f * value2.z)) + (4.0f * value3.z)) - value4.z) * squared)) +
		((((-value1.z + (3.0f * value2.z)) - (3.0f * value3.z)) + value4.z) * cubed));
		return vector;
	}

	public static Vector3 LerpCatmull(Vector3[] points, float pPosition) {
		float len = points.Length;

		// With 4 points, position 5.25 wraps to 1.25: index 1, neighbors at indices 0 to 3, and
		// fraction 0.25 between points 1 and 2.
		pPosition = Mathf.Repeat(pPosition, len);

		int index = Mathf.FloorToInt(pPosition);

		// For the first segment index - 1 is -1, so the helper has to accept indices outside the
		// array.
		Vector3 a = points.GetAtWrappedIndex(index-1);
		Vector3 b = points.GetAtWrappedIndex(index);
		Vector3 c = points.GetAtWrappedIndex(index+1);
		Vector3 d = points.GetAtWrappedIndex(index+2);

		float lerp = pPosition - index;

		return Spline.CatmullRom(a,b,c,d, lerp);
	}
}
