using System.Collections;
using UnityEngine;

/// <summary>
/// Spawns particle hint rings in clues puzzles to hint where the player should
/// be looking. The m_upperCornerAngle controls the angle of the upper
/// corner. If it is 90 degrees, the ring is a square. The particles are
/// spawned along the sides of the ring, and the emitter/particles are
/// translated differently for each segment. The timing (and the emitting)
/// occurs per segment as well, with timing specified by m_slashTime and
/// m_interSlashTime.
/// </summary>
[AddComponentMenu("Effects/HO Hint")]
public class HOHintRing : MonoBehaviour
{   
    // REQUIRES SIDE LENGTH MORE THAN OVERLAP
    // Specifies the side length of the square
    public float m_sideLength;
    
    // Overlaps the sides a little bit
    public float m_overlap;
    
    // Time to spent travelling one side
    public float m_slashTime;
    
    // Time between consecutive side runs
    public float m_interSlashTime;
    
    // Distance to travel before emitting another particle
    public float m_particleSpacing;
    
    // Sound to play when ring is formed
    public AudioClip m_sound;
    
    protected ParticleEmitter m_emitter;
    public float m_upperCornerAngle = 90.0f;
    
    protected IEnumerator Start()
    {
        AudioManager.PlaySFX(m_sound);
        
        m_emitter = GetComponent<ParticleEmitter>();
        
        Vector3 origin = transform.position;
        
        // Half the corner angle gives the half-diagonals, so each side still measures
        // m_sideLength. At 90 degrees both are about 0.707 of the side, giving a square standing
        // on a corner.
        float sideX = Mathf.Sin(Mathf.Deg2Rad * m_upperCornerAngle / 2) * m_sideLength;
        float sideY = Mathf.Cos(Mathf.Deg2Rad * m_upperCornerAngle / 2) * m_sideLength;
        
        Vector3 topCorner = new Vector3(origin.x, origin.y + sideY, origin.z);
        Vector3 bottomCorner = new Vector3(origin.x, origin.y - sideY, origin.z);
        Vector3 leftCorner = new Vector3(origin.x - sideX, origin.y, origin.z);
        Vector3 rightCorner = new Vector3(origin.x + sideX, origin.y, origin.z);
        
        // Opposite sides draw together. The other pair starts one slash plus the gap later.
        StartCoroutine(DrawSegment(topCorner, rightCorner));
        StartCoroutine(DrawSegment(leftCorner, bottomCorner));
        
        yield return new WaitForSeconds(m_slashTime + m_interSlashTime);
        
        StartCoroutine(DrawSegment(topCorner, leftCorner));
        StartCoroutine(DrawSegment(rightCorner, bottomCorner));
        
        // Timed from the start of the second pair, so m_slashTime must stay below 20 seconds for
        // every side to finish.
        Destroy(gameObject, 20f);
    }
    
    protected IEnumerator DrawSegment(Vector3 start, Vector3 end)
    {
        Vector3 startToEndNormalized = (end - start).normalized;
        // Extends both ends by m_overlap, so a run covers m_sideLength plus twice the overlap.
        start -= startToEndNormalized * m_overlap;
        end += startToEndNormalized * m_overlap;
        float startToEndMagnitude = (end - start).magnitude;
        
        float distance = 0;
        
        for (float t = 0; ; t += Time.deltaTime) {
            float progress = Mathf.InverseLerp(0, m_slashTime, t);
            // move and emit
            while (distance < progress * startToEndMagnitude) {
                // Both running segments share this emitter. Each one sets the position right
                // before its own Emit.
                m_emitter.transform.position = start + startToEndNormalized * distance;
                m_emitter.Emit(1);
                
                // Must be above zero, or this loop never exits.
                distance += m_particleSpacing;
            }
            
            if (progress >= 1) {
                break;
            }
            
            yield return 0;   
        }
    }
}
