// Stand-in for Unity's engine (UnityEngine): legacy animation. Clips carry no curves; state time follows Time.time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class AnimationClip : Object
	{
		/// <summary>
		/// length is settable here and clips have no curves; in Unity AnimationClip.length is
		/// read-only and comes from the clip's keyframes.
		/// </summary>
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		private float m_time;
		private float m_stamp;
		private bool m_enabled;
		private float m_speed = 1f;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			wrapMode = owner.wrapMode;
			weight = 1f;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public WrapMode wrapMode { get; set; }
		/// <summary>
		/// weight is stored but never used here, since nothing is blended; in Unity it sets how
		/// much the state contributes when states blend.
		/// </summary>
		public float weight { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }

		private WrapMode EffectiveWrap
		{
			get
			{
				WrapMode w = wrapMode != WrapMode.Default ? wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
				return w == WrapMode.Default ? WrapMode.Once : w;
			}
		}

		private float Raw { get { return m_enabled ? m_time + (Time.time - m_stamp) * m_speed : m_time; } }

		private void Rebase()
		{
			m_time = Raw;
			m_stamp = Time.time;
		}

		// A Once state stops and rewinds at its end; ClampForever holds the end; Loop/PingPong keep counting.
		// Like Unity, the end is only noticed once time has passed since the state's time or speed was set.
		private void Advance()
		{
			if (!m_enabled || Time.time == m_stamp)
			{
				return;
			}
			float t = Raw;
			WrapMode w = EffectiveWrap;
			if (w == WrapMode.Once && ((m_speed >= 0f && t >= length) || (m_speed < 0f && t <= 0f)))
			{
				m_enabled = false;
				m_time = 0f;
			}
			else if (w == WrapMode.ClampForever && (t > length || t < 0f))
			{
				m_time = Mathf.Clamp(t, 0f, length);
				m_stamp = Time.time;
			}
		}

		public bool enabled
		{
			get
			{
				Advance();
				return m_enabled;
			}
			set
			{
				Advance();
				Rebase();
				m_enabled = value;
			}
		}

		public float time
		{
			get
			{
				Advance();
				float t = Raw;
				return EffectiveWrap == WrapMode.ClampForever ? Mathf.Clamp(t, 0f, length) : t;
			}
			set
			{
				m_time = value;
				m_stamp = Time.time;
			}
		}

		// Playing since the given moment (time 0 then), so an end already passed is noticed on the next read.
		internal void StartedAt(float stamp)
		{
			m_time = 0f;
			m_stamp = stamp;
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public float speed
		{
			get { return m_speed; }
			set
			{
				Advance();
				Rebase();
				m_speed = value;
			}
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] internal AnimationClip m_clip;
		[SerializeField] internal AnimationClip[] m_animations = new AnimationClip[0];
		[SerializeField] internal bool m_playAutomatically = true;
		[SerializeField] internal WrapMode m_wrapMode;
		private List<AnimationState> m_states;
		private Animation m_statesOwner;
		private bool m_autoPending;
		private bool m_autoAnyClip;
		private AnimationClip m_autoClip;
		private float m_autoStamp;

		// playAutomatically: the default clip starts when the component becomes active (during a scene build or
		// Instantiate, with the clip it is given there); started lazily, from that moment, on first use.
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
		}

		private void AutoPlay()
		{
			if (m_autoPending && m_playAutomatically && m_clip != null && (m_autoAnyClip || ReferenceEquals(m_clip, m_autoClip)))
			{
				m_autoPending = false;
				AnimationState s = GetState(m_clip.name);
				if (s != null && Play(m_clip.name))
				{
					s.StartedAt(m_autoStamp);
				}
			}
			m_autoPending = false;
		}

		public bool playAutomatically { get { return m_playAutomatically; } set { m_playAutomatically = value; } }

		public WrapMode wrapMode
		{
			get { return m_wrapMode; }
			set
			{
				m_wrapMode = value;
				foreach (AnimationState s in States)
				{
					s.wrapMode = value;
				}
			}
		}

		// Setting the default clip also adds it, so Play() finds its state.
		public AnimationClip clip
		{
			get { return m_clip; }
			set
			{
				m_clip = value;
				if (value != null && GetState(value.name) == null)
				{
					AddClip(value, value.name);
				}
			}
		}

		private List<AnimationState> States
		{
			get
			{
				if (m_states == null || !ReferenceEquals(m_statesOwner, this))
				{
					List<AnimationState> states = new List<AnimationState>();
					foreach (AnimationClip c in m_animations)
					{
						if (c != null)
						{
							states.Add(new AnimationState(this, c, c.name));
						}
					}
					if (m_clip != null && !states.Exists(s => s.name == m_clip.name))
					{
						states.Add(new AnimationState(this, m_clip, m_clip.name));
					}
					m_statesOwner = this;
					m_states = states;
				}
				if (m_autoPending)
				{
					AutoPlay();
				}
				return m_states;
			}
		}

		private AnimationState GetState(string name)
		{
			foreach (AnimationState s in States)
			{
				if (s.name == name)
				{
					return s;
				}
			}
			return null;
		}

		public AnimationState this[string name] { get { return GetState(name); } }

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(States).GetEnumerator();
		}

		public int GetClipCount()
		{
			return States.Count;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationClip[] a = new AnimationClip[m_animations.Length + 1];
			m_animations.CopyTo(a, 0);
			a[a.Length - 1] = clip;
			m_animations = a;
			AnimationState old = GetState(newName);
			if (old != null)
			{
				States.Remove(old);
			}
			States.Add(new AnimationState(this, clip, newName));
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = GetState(name);
			return s != null ? s.clip : null;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States)
				{
					if (s.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = GetState(name);
			return s != null && s.enabled;
		}

		public bool Play()
		{
			return m_clip != null && Play(m_clip.name);
		}

		// Stops the other states; a state that is already playing is not rewound.
		public bool Play(string animation)
		{
			AnimationState target = GetState(animation);
			if (target == null)
			{
				return false;
			}
			foreach (AnimationState s in States)
			{
				if (s != target && s.enabled)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
			if (!target.enabled)
			{
				target.enabled = true;
			}
			return true;
		}

		/// <summary>
		/// Both CrossFade overloads switch at once like Play and ignore any fade length, whereas
		/// Unity fades the target in and the other states out over fadeLength, 0.3 seconds by
		/// default.
		/// </summary>
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState s in States)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState s = GetState(name);
			if (s != null)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in States)
			{
				s.time = 0f;
			}
		}

		public void Rewind(string name)
		{
			AnimationState s = GetState(name);
			if (s != null)
			{
				s.time = 0f;
			}
		}

		// Clips have no curves here, so sampling has nothing to apply.
		public void Sample()
		{
		}
	}
}
