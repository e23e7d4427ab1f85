/*
 * A scene singleton maps a transition type to its clip set and plays one random clip from it
 * through AudioManager. Play does nothing but warn without an instance, and a second instance only
 * logs a warning and stays.
 */
using UnityEngine;

[AddComponentMenu("Audio/Transition Sounds")]
public class TransitionSounds : MonoBehaviour
{
	protected static TransitionSounds s_instance;

	public AudioClip[] m_walkSounds = new AudioClip[0];
	public AudioClip[] m_wolfSounds = new AudioClip[0];
	public AudioClip[] m_boatSounds = new AudioClip[0];

	// The sound outlasts the scene change it accompanies.
	public static void Play(TransitionType soundSet)
	{
		if (s_instance == null)
		{
			Debug.LogWarning("TransitionSounds has no instance.");
			return;
		}
		AudioManager.PlaySFX(s_instance.SoundsFor(soundSet), true);
	}

	protected AudioClip[] SoundsFor(TransitionType soundSet)
	{
		switch (soundSet)
		{
		case TransitionType.WOLF:
			return m_wolfSounds;
		case TransitionType.BOAT:
			return m_boatSounds;
		// Any type other than WOLF or BOAT falls back to the walk set.
		default:
			return m_walkSounds;
		}
	}

	protected void Awake()
	{
		if (s_instance != null)
		{
			Debug.LogWarning("Multiple instances of TransitionSounds singleton.");
		}
		else
		{
			s_instance = this;
		}
	}
}
