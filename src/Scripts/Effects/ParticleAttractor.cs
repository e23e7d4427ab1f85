using UnityEngine;

/// <summary>
/// Generic class to attract particles to set points. Currently used in
/// Pumpkins to attract particles to the four pumpkin heads. Forces don't exist
/// but we use it instead here.
/// </summary>
public class ParticleAttractor : MonoBehaviour {
    public ParticleEmitter m_emitter; // particle emitter
    public Vector2 m_centerPoint; // center near which gravity should disappear
    public Transform[] m_quadrantAttractors; // attractors
    public float m_attractForce; // attract force
    public float m_velocityCutoff; // only count particle velocities under this
    
    private void Update()
    {
        if (m_emitter != null) {
            Particle[] particleList =  m_emitter.particles;
        
            for (int i = 0; i < particleList.Length; i++)
            {
                Particle d = particleList[i];
                if (d.velocity.magnitude < m_velocityCutoff) {
                    Transform chosenTrans;
                    if (d.position.x > m_centerPoint.x) {
                        if (d.position.y > m_centerPoint.y) {
                            chosenTrans = m_quadrantAttractors[0];
                        } else {
                            chosenTrans = m_quadrantAttractors[3];    
                        }
                    } else {
                        if (d.position.y > m_centerPoint.y) {
                            chosenTrans = m_quadrantAttractors[1];
                        } else {
                            chosenTrans = m_quadrantAttractors[2];
                        }
                    }

                    d.position += ((chosenTrans.position - d.position).normalized * m_attractForce
                        * Time.deltaTime) * Mathf.InverseLerp(m_velocityCutoff,
                        0, d.velocity.magnitude)
                        / Vector3.Distance(d.position, chosenTrans.position);
                    particleList[i] = d;
                }
            }
            
            m_emitter.particles = particleList;
        }
    }
}
