/*
 * At start, sets every animation state on this object to play at Speed.
 */
using UnityEngine;

[AddComponentMenu("Miscellaneous/Animation Utils/Animation Speed Control")]
public class AnimationSpeedControl : MonoBehaviour
{
	public float Speed = 1f;

	private void Start()
	{
		foreach( AnimationState state in animation )
		{
			// A negative speed plays backwards, so the state starts from its end.
			if( Speed < 0f )
			{
				state.normalizedTime = 1f;
			}
			
			state.speed = Speed;
		}
	}
}
