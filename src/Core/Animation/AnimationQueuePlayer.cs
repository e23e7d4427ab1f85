/*
 * Each PlayQueue or Stop increments m_playId. A running PlayClips compares its own id every frame
 * and ends once it is stale, so a new play replaces the old one. Clips missing from the Animation
 * are added under their own names.
 */
using UnityEngine;
using System.Collections;

// Plays m_clips one after another on this object's Animation; Length is their total time.
[RequireComponent(typeof(Animation))]
[AddComponentMenu("Animation/Animation Queue Player")]
public class AnimationQueuePlayer : MonoBehaviour
{
	public AnimationClip[] m_clips = new AnimationClip[0];

	protected int m_playId;

	public float Length
	{
		get
		{
			float length = 0f;
			foreach (AnimationClip clip in m_clips)
			{
				length += clip.length;
			}
			return length;
		}
	}

	public void PlayQueue()
	{
		StartCoroutine(PlayClips(++m_playId));
	}

	public void Stop()
	{
		++m_playId;
		animation.Stop();
	}

	protected IEnumerator PlayClips(int id)
	{
		foreach (AnimationClip clip in m_clips)
		{
			if (animation.GetClip(clip.name) == null)
			{
				animation.AddClip(clip, clip.name);
			}
			animation.Play(clip.name);
			// Time advances by each frame's deltaTime after that frame has yielded.
			for (float t = 0f; t < clip.length; t += Time.deltaTime)
			{
				yield return 0;
				if (id != m_playId)
				{
					yield break;
				}
			}
		}
	}
}
