// Stand-in for Unity's engine (UnityEngine): legacy particle emitters as particle arrays that age with Time.time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Legacy particle emitters kept as plain lists of particle structs and aged lazily from
	/// Time.time. Reading or changing the particles first calls Advance, which runs Step on the
	/// elapsed time to age, move and drop particles and to spawn new ones at the emission rate.
	/// ParticleSystem only holds flags.
	/// </summary>
	public struct Particle
	{
		public Vector3 position { get; set; }
		public Vector3 velocity { get; set; }
		public float energy { get; set; }
		public float startEnergy { get; set; }
		public float size { get; set; }
		public Color color { get; set; }
	}

	public class ParticleEmitter : Component
	{
		[SerializeField] internal bool m_enabled = true;
		[SerializeField] internal bool m_emit = true;
		[SerializeField] internal float m_minSize = 0.1f;
		[SerializeField] internal float m_maxSize = 0.1f;
		[SerializeField] internal float m_minEnergy = 3f;
		[SerializeField] internal float m_maxEnergy = 3f;
		[SerializeField] internal float m_minEmission = 50f;
		[SerializeField] internal float m_maxEmission = 50f;
		[SerializeField] internal Vector3 m_worldVelocity;
		[SerializeField] internal Vector3 m_localVelocity;
		[SerializeField] internal bool m_useWorldSpace = true;
		private List<Particle> m_particles = new List<Particle>();
		private float m_lastTime = float.NaN;
		private float m_toEmit;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool emit { get { return m_emit; } set { Advance(); m_emit = value; } }
		public float minSize { get { return m_minSize; } set { m_minSize = value; } }
		public float maxSize { get { return m_maxSize; } set { m_maxSize = value; } }
		public float minEnergy { get { return m_minEnergy; } set { m_minEnergy = value; } }
		public float maxEnergy { get { return m_maxEnergy; } set { m_maxEnergy = value; } }
		public float minEmission { get { return m_minEmission; } set { m_minEmission = value; } }
		public float maxEmission { get { return m_maxEmission; } set { m_maxEmission = value; } }
		public Vector3 worldVelocity { get { return m_worldVelocity; } set { m_worldVelocity = value; } }
		public Vector3 localVelocity { get { return m_localVelocity; } set { m_localVelocity = value; } }
		public bool useWorldSpace { get { return m_useWorldSpace; } set { m_useWorldSpace = value; } }

		public int particleCount
		{
			get
			{
				Advance();
				return m_particles.Count;
			}
		}

		public Particle[] particles
		{
			get
			{
				Advance();
				return m_particles.ToArray();
			}
			set
			{
				Advance();
				m_particles = new List<Particle>(value ?? new Particle[0]);
			}
		}

		internal override void Activate()
		{
			base.Activate();
			if (float.IsNaN(m_lastTime))
			{
				m_lastTime = Time.time;
			}
		}

		// The engine's own per-frame update, done lazily from Time.time whenever the particles are looked at.
		private void Advance()
		{
			float now = Time.time;
			if (float.IsNaN(m_lastTime) || now < m_lastTime)
			{
				m_lastTime = now;
				return;
			}
			float dt = now - m_lastTime;
			m_lastTime = now;
			if (dt > 0f && m_enabled && gameObject.activeInHierarchy)
			{
				Step(dt, m_emit);
			}
		}

		public void Simulate(float deltaTime)
		{
			Advance();
			Step(deltaTime, m_emit && m_enabled);
		}

		private void Step(float dt, bool emitting)
		{
			for (int i = m_particles.Count - 1; i >= 0; i--)
			{
				Particle p = m_particles[i];
				p.energy -= dt;
				p.position += p.velocity * dt;
				if (p.energy <= 0f)
				{
					m_particles.RemoveAt(i);
				}
				else
				{
					m_particles[i] = p;
				}
			}
			if (!emitting)
			{
				return;
			}
			// Only births in the last maxEnergy seconds can still be alive at the end of the step.
			float window = Mathf.Min(dt, Mathf.Max(m_maxEnergy, 0f));
			m_toEmit += Random.Range(m_minEmission, m_maxEmission) * window;
			int count = Mathf.FloorToInt(m_toEmit);
			m_toEmit -= count;
			for (int i = 0; i < count; i++)
			{
				Particle p = NewParticle();
				float age = window * Random.value;
				p.energy -= age;
				p.position += p.velocity * age;
				if (p.energy > 0f)
				{
					m_particles.Add(p);
				}
			}
		}

		private Particle NewParticle()
		{
			Vector3 velocity = m_worldVelocity + transform.rotation * m_localVelocity;
			float energy = Random.Range(m_minEnergy, m_maxEnergy);
			return new Particle
			{
				position = m_useWorldSpace ? transform.position : Vector3.zero,
				velocity = velocity,
				energy = energy,
				startEnergy = energy,
				size = Random.Range(m_minSize, m_maxSize),
				color = Color.white
			};
		}

		public void Emit()
		{
			Emit(Mathf.RoundToInt(Random.Range(m_minEmission, m_maxEmission)));
		}

		// New particles go at the end of the particles array.
		public void Emit(int count)
		{
			Advance();
			for (int i = 0; i < count; i++)
			{
				m_particles.Add(NewParticle());
			}
		}

		public void ClearParticles()
		{
			Advance();
			m_particles.Clear();
		}
	}

	public class ParticleSystem : Component
	{
		[SerializeField] internal bool m_enableEmission = true;
		private bool m_playing;

		public bool enableEmission { get { return m_enableEmission; } set { m_enableEmission = value; } }
		public bool isPlaying { get { return m_playing; } }

		/// <summary>
		/// Play and Stop only set the isPlaying flag. Unlike Unity, no particles are emitted or
		/// simulated, and enableEmission changes nothing.
		/// </summary>
		public void Play()
		{
			m_playing = true;
		}

		public void Stop()
		{
			m_playing = false;
		}
	}
}
