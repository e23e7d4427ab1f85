using UnityEngine;

// One frame of an atlas: the texture rectangle in UV space (0..1) and the size of the quad in world units.
public class SpriteUV : ScriptableObject
{
	public Atlas atlas;
	public Rect rect = new Rect(0f, 0f, 1f, 1f);
	public Vector2 size;
}
