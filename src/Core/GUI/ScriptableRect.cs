/*
 * A Rect stored as an asset, convertible wherever a Rect is expected.
 */
using UnityEngine;

public class ScriptableRect : ScriptableObject
{
	public float x;
	public float y;
	public float width;
	public float height;

	public static implicit operator Rect(ScriptableRect rect)
	{
		return new Rect(rect.x, rect.y, rect.width, rect.height);
	}
}
