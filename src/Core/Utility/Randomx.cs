using UnityEngine;

public static class Randomx
{
	// Uniformly distributed point inside the triangle abc.
	public static Vector3 PointInTriangle(Vector3 a, Vector3 b, Vector3 c)
	{
		float u = Random.value;
		float v = Random.value;
		if (u + v > 1f)
		{
			u = 1f - u;
			v = 1f - v;
		}
		return a + (b - a) * u + (c - a) * v;
	}
}
