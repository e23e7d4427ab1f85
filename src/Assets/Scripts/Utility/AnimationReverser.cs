/*
 * At start, jumps every animation state on this object to its end and sets it to play backwards.
 */
using UnityEngine;

[AddComponentMenu("Miscellaneous/Animation Utils/Animation Reverser")]
public class AnimationReverser : MonoBehaviour
{
	private void Start()
	{
		foreach( AnimationState state in animation )
		{
			state.normalizedTime = 1f;
			state.speed = -1f;
		}
	}
}
