using UnityEngine;

public static class Mathfx
{
	// Positive modulo: value may be negative.
	public static int Repeat(int value, int length)
	{
		int result = value % length;
		return result < 0 ? result + length : result;
	}

	// Cubic Hermite curve rising from 0 at t = 0 to 1 at t = 1, with slope from at the start and to at the end; t clamped to 0..1.
	public static float Cerp01(float from, float to, float t)
	{
		t = Mathf.Clamp01(t);
		return ((from + to - 2f) * t + (3f - 2f * from - to)) * t * t + from * t;
	}

	public static Vector3 ClamplessLerp(Vector3 from, Vector3 to, float t)
	{
		return from + (to - from) * t;
	}

	public static Rect Lerp(Rect from, Rect to, float t)
	{
		return new Rect(Mathf.Lerp(from.x, to.x, t), Mathf.Lerp(from.y, to.y, t), Mathf.Lerp(from.width, to.width, t), Mathf.Lerp(from.height, to.height, t));
	}

	public static float SmoothStep01(float t)
	{
		return Mathf.SmoothStep(0f, 1f, t);
	}

	public static float TriangleArea(Vector3 a, Vector3 b, Vector3 c)
	{
		return Vector3.Cross(b - a, c - a).magnitude * 0.5f;
	}
}
