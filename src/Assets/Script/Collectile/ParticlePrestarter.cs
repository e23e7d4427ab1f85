using UnityEngine;

[AddComponentMenu("Particles/Particle Prestarter")]
public class ParticlePrestarter : MonoBehaviour
{
	public float m_timeStep = 0.2f;
	public int m_numSteps = -1;
	
	void Start()
	{
		Appearance app = Appearance.FindController(transform);
		
		// We want to not call Simulate() on particle emitters for superlow GFX, because
		// then they will show up in the very first frame. Ideally we'd actually go a step
		// further and just disable the particle emitters completely, but this class is used
		// on multiple emitters on the same game object (sigh)
		if (app != null && !app.CurrentAppearance().Visible)
		{
			return;
		}

		CustomMeshParticleEmitter meshEmitter = GetComponent<CustomMeshParticleEmitter>();

		if (m_numSteps <= 0)
			m_numSteps = (int)(particleEmitter.maxEnergy/m_timeStep);
		
		for (int i = 0; i < m_numSteps; ++i)
		{
			if (meshEmitter != null)
			{
				meshEmitter.Simulate(m_timeStep);
			}
			else
			{
				particleEmitter.Simulate(m_timeStep);
			}
		}
	}
}
