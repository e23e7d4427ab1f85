// Stand-in for Unity's engine (UnityEngine): audio clips and sources. Nothing is heard; play state follows Time.time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] internal AudioClip m_clip;
		[SerializeField] internal float m_volume = 1f;
		[SerializeField] internal float m_pitch = 1f;
		[SerializeField] internal bool m_loop;
		[SerializeField] internal bool m_mute;
		[SerializeField] internal bool m_playOnAwake = true;
		private bool m_playing;
		private float m_position;
		private float m_stamp;
		private bool m_autoPending;
		private bool m_autoAnyClip;
		private AudioClip m_autoClip;
		private float m_autoStamp;

		// playOnAwake: the clip starts when the source becomes active (during a scene build or Instantiate, with the
		// clip it is given there); started lazily, from that moment, on first use. Disabling stops it.
		internal override void Activate()
		{
			base.Activate();
			if (!m_destroyed && enabled && gameObject.activeInHierarchy)
			{
				m_autoPending = true;
				m_autoAnyClip = MonoBehaviour.s_deferDepth > 0;
				m_autoClip = m_clip;
				m_autoStamp = Time.time;
			}
		}

		internal override void Deactivate()
		{
			m_autoPending = false;
			Stop();
		}

		private void AutoPlay()
		{
			if (m_autoPending && m_playOnAwake && m_clip != null && (m_autoAnyClip || ReferenceEquals(m_clip, m_autoClip)))
			{
				m_playing = true;
				m_position = 0f;
				m_stamp = m_autoStamp;
			}
			m_autoPending = false;
		}

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool mute { get { return m_mute; } set { m_mute = value; } }
		public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }

		public float pitch
		{
			get { return m_pitch; }
			set
			{
				Rebase();
				m_pitch = value;
			}
		}

		private float ClipLength { get { return m_clip != null ? m_clip.length : 0f; } }
		private float Raw { get { return m_playing ? m_position + (Time.time - m_stamp) * m_pitch : m_position; } }

		private void Rebase()
		{
			if (m_autoPending)
			{
				AutoPlay();
			}
			m_position = Raw;
			m_stamp = Time.time;
		}

		// A non-looping source stops (and rewinds) once its clip has played through.
		private void Advance()
		{
			if (m_autoPending)
			{
				AutoPlay();
			}
			if (m_playing && !m_loop && (m_clip == null || Raw >= ClipLength || Raw < 0f))
			{
				m_playing = false;
				m_position = 0f;
			}
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return m_playing;
			}
		}

		public float time
		{
			get
			{
				Advance();
				float t = Raw;
				return m_loop && ClipLength > 0f ? Mathf.Repeat(t, ClipLength) : t;
			}
			set
			{
				if (m_autoPending)
				{
					AutoPlay();
				}
				m_position = value;
				m_stamp = Time.time;
			}
		}

		// Restarts a playing source, resumes a paused one.
		public void Play()
		{
			m_autoPending = false;
			if (isPlaying)
			{
				m_position = 0f;
			}
			m_stamp = Time.time;
			m_playing = m_clip != null;
		}

		public void Pause()
		{
			if (isPlaying)
			{
				Rebase();
				m_playing = false;
			}
		}

		public void Stop()
		{
			m_autoPending = false;
			m_playing = false;
			m_position = 0f;
		}
	}
}
