using UnityEngine;

/// <summary>
/// Base class for flying things. It hovers at its spawn point, then picks
/// new points to wander between and flaps along. The amplitude of the wobble
/// controls the amount of height it adds or subtracts from its base Y position,
/// and the wobble factor how fast that wobble is. The hover time controls
/// how long it hovers per waypoint in seconds. Variation in these parameters
/// are achieved by minimum and maximum levels of hovering per waypoint, random
/// wobble factors, and random wobble start times. The average speed controls
/// how fast the thing moves. The dip factor controls the amount of
/// "hopping"-dip that occurs on each wing flap. The rotation tilt factor
/// controls the side to side rotation of the Flier over time; when changing
/// direction, the side to side rotation of the Flier will occur in the
/// opposite direction. You can do parrots with high hovering factors as
/// a result.
///
/// Note that apart from wobble start time/random wobble factors, all Fliers
/// will sync with each other anyway, since things are time based. Pick a
/// character to base the sync off of by selecting one.
/// </summary>
public abstract class Flier : MonoBehaviour
{
    public float AverageSpeed;
    
    public int MinHoverWobbles;
    public int MaxHoverWobbles;
    
    public float DipFactor;
    public float TiltFactor;
    
    public float WobbleAmplitude;
    public float WobbleFactor;
    
    private bool m_bHovering;
    
    private float m_fLastEventTime;
    private float m_fNextEventTime;
    
    private Vector3 m_vCurrentHoverPoint;
    private Vector3 m_vLastHoverPoint;
    
    // retrieves the next hover point
    protected abstract Vector3 GetNextHoverPoint();
    
    // for overriding class Awake methods
    protected virtual void Awake()
    {
        m_vLastHoverPoint = transform.position;
        m_vCurrentHoverPoint = transform.position;
        m_bHovering = true;
        
        // set to some random wobble time
        m_fLastEventTime = Time.time - 
            Random.Range(0.0f, 2.0f * Mathf.PI / WobbleFactor);
        m_fNextEventTime = m_fLastEventTime +
            2 * Mathf.PI / WobbleFactor *
            (Random.Range(0, MaxHoverWobbles) + 0.5f);
    }
    
    // main flying code
    protected virtual void Update()
    {
        if (m_bHovering)
        {
            // hover
            transform.position = 
                m_vCurrentHoverPoint +
                    Vector3.up *
                        Mathf.Sin((Time.time - m_fLastEventTime) * WobbleFactor) * WobbleAmplitude;
            
            if (Time.time > m_fNextEventTime)
            {
                m_bHovering = false;
                
                m_vLastHoverPoint = m_vCurrentHoverPoint;
                m_vCurrentHoverPoint = GetNextHoverPoint();
                
                m_fLastEventTime = Time.time;
                m_fNextEventTime = Time.time + 
                    Vector3.Distance(m_vCurrentHoverPoint, transform.position) / AverageSpeed;
            }
        }
        else
        {
            // fly
            float t = (Time.time - m_fLastEventTime) / (m_fNextEventTime - m_fLastEventTime);
            
            Vector3 position = new Vector3(
                Mathf.SmoothStep(m_vLastHoverPoint.x, m_vCurrentHoverPoint.x, t),
                Mathf.SmoothStep(m_vLastHoverPoint.y, m_vCurrentHoverPoint.y, t),
                transform.position.z);
            Vector3 sampledPosition = new Vector3(
                Mathf.SmoothStep(m_vLastHoverPoint.x, m_vCurrentHoverPoint.x, t - 0.1f),
                Mathf.SmoothStep(m_vLastHoverPoint.y, m_vCurrentHoverPoint.y, t - 0.1f),
                transform.position.z);

float xDiffSign = sampledPosition.x - position.x;
            transform.position = position -
                Vector3.up * Mathf.Abs(xDiffSign) * DipFactor;
            // tilt via direction
transform.localEulerAngles = new Vector3(0.0f, 0.0f,
                xDiffSign *
                    TiltFactor);
            
            if (Time.time > m_fNextEventTime)
            {
                m_bHovering = true;
                m_fLastEventTime = Time.time;
                m_fNextEventTime = Time.time +
                    2 * Mathf.PI / WobbleFactor *
                    (Random.Range(MinHoverWobbles, MaxHoverWobbles) + 0.5f);
                
                m_vCurrentHoverPoint = transform.position;
            }
        }
    }
}
