using UnityEngine;

/// <summary>
/// Attracts moon particles emitted when collecting moons in the forest.
/// </summary>
public class MoonCollectorParticleAnimator : MonoBehaviour {
    [SerializeField]
    public Transform Attractor; // attractor transform
    [SerializeField]
    public float AttractionSpeed; // attraction speed
    [SerializeField]
    public Vector3 CurveVector; // vector to attract the particles from originally
    
    protected ParticleEmitter m_emitter;
    
    private void Start()
    {
        m_emitter = GetComponent<ParticleEmitter>();
    }
    
    private void Update()
    {
        Particle[] particleList =  m_emitter.particles;
        
        for (int i = 0; i < particleList.Length; i++)
        {
            Vector3 toCenter = Attractor.position - particleList[i].position;
            
            // gradually straigthen the curve
            float curveRatio = particleList[i].energy/particleList[i].startEnergy;
            
            Vector3 velocity = (toCenter.normalized * 
                (toCenter.magnitude / particleList[i].energy) * AttractionSpeed
                + CurveVector * curveRatio);
            
            particleList[i].position += velocity * Time.deltaTime;
        }
        
        m_emitter.particles = particleList;
    }
}
