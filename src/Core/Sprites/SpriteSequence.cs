using UnityEngine;

// An ordered run of atlas frames for a SpriteAnimation. offsets, where given, is the world x/y the animated
// object stands at for the frame of the same index.
public class SpriteSequence : ScriptableObject
{
	public SpriteUV[] sprites = new SpriteUV[0];
	public Vector2[] offsets = new Vector2[0];
}
