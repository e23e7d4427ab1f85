using UnityEngine;

// Starts this object's default animation clip m_startTime seconds in, so copies of one prefab do not move in step.
[RequireComponent(typeof(Animation))]
[AddComponentMenu("Animation/Animation Prestarter")]
public class AnimationPrestarter : MonoBehaviour
{
	public float m_startTime;

	protected void Start()
	{
		AnimationClip clip = animation.clip;
		if (clip == null)
		{
			return;
		}
		animation.Play(clip.name);
		animation[clip.name].time = m_startTime;
	}
}
