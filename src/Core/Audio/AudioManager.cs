/*
 * A lazily created singleton handles the game's sound. Background music and ambience each loop on
 * one source, which plays the winner of a priority list of requests. Voice has a single source,
 * and one-shot effects use a pool of sources. Play calls add requests and Refresh picks the
 * winner, while cancels remove requests without ever creating the manager. Awake creates the three
 * fixed sources before loading game settings.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Returned by PlayBGM and PlayAmb as a handle, so the matching Cancel removes that exact request
/// even when other requests share its clip.
/// </summary>
public class AudioRequest
{
	public readonly AudioClip m_clip;
	public readonly int m_priority;

	public AudioRequest(AudioClip clip, int priority)
	{
		m_clip = clip;
		m_priority = priority;
	}
}

[AddComponentMenu("Audio/Audio Manager")]
public class AudioManager : MonoBehaviour
{
	protected static AudioManager s_instance;

	protected float m_bgmVolume = 1.0f;
	protected float m_sfxVolume = 1.0f;
	protected float m_voiceVolume = 1.0f;

	protected AudioSource m_bgmSource;
	protected AudioSource m_ambSource;
	protected AudioSource m_voiceSource;
	protected List<AudioRequest> m_bgmRequests = new List<AudioRequest>();
	protected List<AudioRequest> m_ambRequests = new List<AudioRequest>();
	protected List<AudioSource> m_sfxSources = new List<AudioSource>();

	protected static AudioManager Instance
	{
		get
		{
			// Adding the component runs its Awake at once, which assigns s_instance, so the getter
			// returns the new manager.
			if (s_instance == null)
			{
				new GameObject("AudioManager", typeof(AudioManager));
			}
			return s_instance;
		}
	}

	public static float BGMVolume
	{
		get { return Instance.m_bgmVolume; }
		set
		{
			Instance.m_bgmVolume = value;
			// s_instance is non-null here because Instance, evaluated on the line above, created
			// it if needed.
			s_instance.m_bgmSource.volume = value;
		}
	}

	public static float SFXVolume
	{
		get { return Instance.m_sfxVolume; }
		set
		{
			bool changed = Instance.m_sfxVolume != value;
			Instance.m_sfxVolume = value;
			// Ambience follows the SFX volume. Effect sources are updated only while playing and
			// only on a real change; idle ones get the current volume the next time PlaySFX reuses
			// them.
			s_instance.m_ambSource.volume = value;
			foreach (AudioSource source in s_instance.m_sfxSources)
			{
				if (changed && source != null && source.isPlaying)
				{
					source.volume = value;
				}
			}
		}
	}

	public static float VoiceVolume
	{
		get { return Instance.m_voiceVolume; }
		set
		{
			Instance.m_voiceVolume = value;
			s_instance.m_voiceSource.volume = value;
		}
	}

	public static AudioSource PlaySFX(AudioClip clip)
	{
		return PlaySFX(clip, false);
	}

	public static AudioSource PlaySFX(AudioClip[] randomClips)
	{
		return PlaySFX(randomClips, false);
	}

	public static AudioSource PlaySFX(AudioClip[] randomClips, bool continueOverLevelLoad)
	{
		// An empty array yields a null clip, so the caller gets a configured source that is not
		// playing.
		AudioClip clip = randomClips.Length > 0 ? randomClips[Random.Range(0, randomClips.Length)] : null;
		return PlaySFX(clip, continueOverLevelLoad);
	}

	// Sounds that continue over a level load live on the manager's kept object; the others on a scene object
	// that the next level load destroys, which stops them.
	public static AudioSource PlaySFX(AudioClip clip, bool continueOverLevelLoad)
	{
		AudioSource source = Instance.GetSFXSource(continueOverLevelLoad);
		source.clip = clip;
		source.loop = false;
		source.pitch = 1.0f;
		source.volume = s_instance.m_sfxVolume;
		// A source left unplayed counts as free and is handed out again by GetSFXSource.
		if (clip != null)
		{
			source.Play();
		}
		return source;
	}

	public static AudioRequest PlayBGM(AudioClip clip, int priority)
	{
		return Instance.AddRequest(Instance.m_bgmRequests, clip, priority);
	}

	// Cancelling needs no manager: none is created for it (that would happen while scenes are torn down).
	public static void CancelBGM(AudioRequest request)
	{
		if (s_instance != null)
		{
			s_instance.m_bgmRequests.Remove(request);
			s_instance.Refresh();
		}
	}

	public static void CancelBGM(AudioClip clip)
	{
		if (s_instance != null)
		{
			// Only the first request holding that clip is removed, so duplicates need one call
			// each.
			s_instance.RemoveRequest(s_instance.m_bgmRequests, clip);
		}
	}

	public static AudioRequest PlayAmb(AudioClip clip, int priority)
	{
		return Instance.AddRequest(Instance.m_ambRequests, clip, priority);
	}

	public static void CancelAmb(AudioRequest request)
	{
		if (s_instance != null)
		{
			s_instance.m_ambRequests.Remove(request);
			s_instance.Refresh();
		}
	}

	public static void CancelAmb(AudioClip clip)
	{
		if (s_instance != null)
		{
			s_instance.RemoveRequest(s_instance.m_ambRequests, clip);
		}
	}

	public static AudioSource PlayVoice(AudioClip clip)
	{
		AudioSource source = Instance.m_voiceSource;
		// Stopping first means a new line cuts off the one playing, so only one voice line plays
		// at a time.
		source.Stop();
		source.clip = clip;
		source.volume = s_instance.m_voiceVolume;
		source.Play();
		return source;
	}

	public static void StopVoice()
	{
		Instance.m_voiceSource.Stop();
	}

	protected void Awake()
	{
		if (s_instance != null)
		{
			Debug.LogWarning("Multiple instances of AudioManager singleton.");
			// Only the duplicate component is destroyed, not its GameObject.
			Destroy(this);
			return;
		}
		s_instance = this;
		DontDestroyOnLoad(gameObject);

		m_bgmSource = gameObject.AddComponent<AudioSource>();
		m_ambSource = gameObject.AddComponent<AudioSource>();
		m_voiceSource = gameObject.AddComponent<AudioSource>();
		m_bgmSource.loop = true;
		m_ambSource.loop = true;

		GameSettings.LoadSettings();
	}

	protected AudioSource GetSFXSource(bool persistent)
	{
		// Destroyed sources compare equal to null and are purged, such as scene "SFX" objects
		// removed by a level load.
		m_sfxSources.RemoveAll(s => s == null);
		foreach (AudioSource source in m_sfxSources)
		{
			// A source is persistent exactly when it sits on the manager's own object, so the
			// match keeps effects that outlast a level load apart from scene-bound ones.
			if (!source.isPlaying && (source.gameObject == gameObject) == persistent)
			{
				return source;
			}
		}
		AudioSource newSource = persistent ? gameObject.AddComponent<AudioSource>() : new GameObject("SFX", typeof(AudioSource)).GetComponent<AudioSource>();
		m_sfxSources.Add(newSource);
		return newSource;
	}

	protected AudioRequest AddRequest(List<AudioRequest> requests, AudioClip clip, int priority)
	{
		AudioRequest request = new AudioRequest(clip, priority);
		requests.Add(request);
		Refresh();
		return request;
	}

	protected void RemoveRequest(List<AudioRequest> requests, AudioClip clip)
	{
		int index = requests.FindIndex(r => r.m_clip == clip);
		if (index >= 0)
		{
			requests.RemoveAt(index);
			Refresh();
		}
	}

	protected void Refresh()
	{
		Refresh(m_bgmSource, m_bgmRequests, m_bgmVolume);
		// Ambience is mixed at the SFX volume, not at a volume of its own.
		Refresh(m_ambSource, m_ambRequests, m_sfxVolume);
	}

	// The highest-priority request plays; among equals, the latest.
	protected static void Refresh(AudioSource source, List<AudioRequest> requests, float volume)
	{
		AudioRequest best = null;
		foreach (AudioRequest request in requests)
		{
			// The >= lets a later request of equal priority win: with requests (A, 1), (B, 2), (C,
			// 2), clip C plays.
			if (best == null || request.m_priority >= best.m_priority)
			{
				best = request;
			}
		}
		AudioClip clip = best != null ? best.m_clip : null;
		// Leaving the same clip running avoids restarting the music from the beginning whenever an
		// unrelated request changes.
		if (source.clip == clip && (clip == null || source.isPlaying))
		{
			return;
		}
		source.Stop();
		source.clip = clip;
		source.volume = volume;
		if (clip != null)
		{
			source.Play();
		}
	}
}
