using UnityEngine;

[RequireComponent(typeof(ParticleEmitter))]
[AddComponentMenu("Particles/Custom Mesh Particle Emitter")]
public class CustomMeshParticleEmitter : MonoBehaviour
{
    public MeshFilter m_meshLink;
    public MeshCollider m_colliderLink;
	public bool m_emit = true;
    public float m_unitArea;

    protected Mesh m_mesh;
    protected float m_totalArea;
    protected float[] m_cumulativeArea;
    protected ParticleEmitter m_emitter;
    protected float m_particlesToEmit;


    public void Simulate(float deltaTime)
    {
        Simulate(deltaTime, true);
    }


    void Awake()
    {
        m_emitter = GetComponent<ParticleEmitter>();

        if (m_meshLink != null)
        {
		    m_mesh = m_meshLink.mesh;
			if (!transform.IsChildOf(m_meshLink.transform))
			{
				Debug.LogWarning("CustomMeshParticleEmitter is not child of mesh specifier", this);
			}
        }
        else if (m_colliderLink != null)
        {
            m_mesh = m_colliderLink.sharedMesh;
            if (!transform.IsChildOf(m_colliderLink.transform))
			{
				Debug.LogWarning("CustomMeshParticleEmitter is not child of mesh specifier", this);
			}
        }

        if (m_mesh != null)
        {
            CalcMeshStats();
        }
    }

    void Update()
    {
        Simulate(Time.deltaTime, false);
    }

    protected void Simulate(float deltaTime, bool simEmitter)
    {
	    if (m_emit)
	    {
		    if (m_mesh == null)
		    {
			    if (m_meshLink != null)
			    {
				    m_mesh = m_meshLink.mesh;
			    }
			    else if (m_colliderLink != null)
			    {
                    m_mesh = m_colliderLink.sharedMesh;
                }

			    if (m_mesh == null)
			    {
				    Debug.LogWarning("Mesh Unrecoverable! Particles will not be emitted", this);
				    return;
			    }

			    CalcMeshStats();
		    }

            // In case the object we are attached to has been deactivated (i.e. it's hidden).
            if (m_cumulativeArea.Length == 0) return;
            
		    if (m_unitArea != 0)
		    {
			    m_particlesToEmit += deltaTime
				    * Random.Range(m_emitter.minEmission, m_emitter.maxEmission)
				    * (m_totalArea / m_unitArea);
		    }
		    else
		    {
			    m_particlesToEmit += deltaTime * Random.Range(m_emitter.minEmission, m_emitter.maxEmission);
		    }

		    int	particleCount = Mathf.FloorToInt(m_particlesToEmit);
		    m_particlesToEmit -= particleCount;

		    m_emitter.Emit(particleCount);

		    Particle[] particles = m_emitter.particles;

		    for (int i = particles.Length-particleCount; i < particles.Length; ++i)
		    {
				int randomTri = RandomTriangleIndex();

			    particles[i].position = Randomx.PointInTriangle(m_mesh.vertices[m_mesh.triangles[randomTri*3]],
				    m_mesh.vertices[m_mesh.triangles[randomTri*3+1]],
				    m_mesh.vertices[m_mesh.triangles[randomTri*3+2]]);
    				
			    if (m_emitter.useWorldSpace)
			    {
				    particles[i].position = transform.TransformPoint(particles[i].position);
			    }
			    else
			    {
				    particles[i].position = Vector3.Scale(particles[i].position, transform.lossyScale);
			    }
		    }

		    m_emitter.particles = particles;
	    }

	    if (simEmitter)
	    {
		    m_emitter.Simulate(deltaTime);
	    }
    }

	protected void CalcMeshStats()
	{
		// No need to subtract one
		m_cumulativeArea = new float[m_mesh.triangles.Length / 3];
		m_totalArea = 0;

		for (int i = 0; i < m_mesh.triangles.Length; i+=3)
		{
			Vector3 a = m_mesh.vertices[m_mesh.triangles[i]];
			Vector3 b = m_mesh.vertices[m_mesh.triangles[i+1]];
			Vector3 c = m_mesh.vertices[m_mesh.triangles[i+2]];

			float area = Mathfx.TriangleArea(a, b, c);
			m_totalArea += area;

			m_cumulativeArea[i/3] = m_totalArea;
		}
	}

    // This function performs a binary search over the cumulative triangle areas to find
	// which triangle to emit from.  The search is done in this way to increase performance
	// for meshes with large numbers of triangles.
	private int RandomTriangleIndex()	
	{
		// Get a random position between 0 and the total area.
		float randArea = Random.Range(0.0f, m_totalArea);
		
		// Binary search variables
		int minInd = 0;
		int maxInd = m_cumulativeArea.Length;
		int currentTest = (maxInd - minInd)/2 + minInd;
		
		// Keep fining closies areas until exact index is found
		while (true)
		{
			// Test to see if this index has a large enough area
			if (m_cumulativeArea[currentTest] >= randArea)
			{
				// The first index above the random value will be the triangle we want
				// So, if the previous index is smaller than the random area, than the 
				// index is the right one
				if (currentTest == 0 || m_cumulativeArea[currentTest-1] < randArea)
					return currentTest;
				
				// Otherwise the index is too large
				maxInd = currentTest;
				currentTest = (maxInd - minInd)/2 + minInd;
			}
			// Otherwise the test value is too small
			else
			{
				minInd = currentTest;
				currentTest = (maxInd - minInd)/2 + minInd;
			}
		}
	}

}
