/*
 * The first live instance to wake serves Go calls; Go hands back its coroutine so a caller can
 * wait on it, or null with a warning when no instance exists. The wait lasts m_duration seconds
 * from the start of the sound and emitters.
 */
using UnityEngine;
using System.Collections;

// The puzzle-solved flourish (sound and particle burst); puzzles yield on Go() before finishing.
[AddComponentMenu("Activity/Completion Fanfare")]
public class CompletionFanfare : MonoBehaviour
{
	protected static CompletionFanfare s_instance;

	public AudioClip m_sound;
	public ParticleEmitter[] m_emitters = new ParticleEmitter[0];
	public float m_duration = 1.5f;

	public static Coroutine Go()
	{
		if (s_instance == null)
		{
			Debug.LogWarning("CompletionFanfare has no instance.");
			return null;
		}
		return s_instance.StartCoroutine(s_instance.Play());
	}

	protected IEnumerator Play()
	{
		if (m_sound != null)
		{
			AudioManager.PlaySFX(m_sound);
		}
		foreach (ParticleEmitter emitter in m_emitters)
		{
			if (emitter)
			{
				emitter.Emit();
			}
		}
		yield return new WaitForSeconds(m_duration);
	}

	protected void Awake()
	{
		if (s_instance != null && s_instance != this)
		{
			Debug.LogWarning("Multiple instances of CompletionFanfare singleton.");
		}
		else
		{
			s_instance = this;
		}
	}
}
