/*
 * Moves an object in a straight line toward each waypoint in turn, switching between moving and
 * stopping on randomised timers. A waypoint counts as reached once a step takes the object farther
 * from it, which advances the index. After the last waypoint, with LiveForever on and a provider
 * set, it asks WaypointProvider for a new set; otherwise it destroys the object. Starting and
 * stopping also plays and stops any Animation or SpriteAnimation on the object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes a spirit-y or insect-like creature wander around from waypoint to waypoint,
/// stopping for at random times and such.
/// </summary>
public class Wanderer : MonoBehaviour
{
    #region public members

    public float Speed;
    public float AverageStopDelay;
    public float StopDelayRandomness;
    public float AverageStopTime;
    public float StopTimeRandomness;
    public bool LiveForever;
    public IWandererWaypointProvider WaypointProvider;

    #endregion

    #region private members

    private List<Vector3> m_vWaypoints;
    private int m_nCurrentWaypoint; //index into m_vWaypoints

    private bool m_bStopped;
    private float m_fNextEventTime;
    private Vector3 m_vDirection;
    private float m_fDistanceToNext;
    /// <summary>
    /// Defaults to (0,0), which scales away all x and y movement until Compression is set.
    /// </summary>
    private Vector2 m_vCompression;
    private SpriteAnimation m_CSpriteAnim;

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        m_CSpriteAnim = GetComponent<SpriteAnimation>();
        m_vWaypoints = new List<Vector3>();
        m_nCurrentWaypoint = 0;
    }

    private void Start()
    {
        // Starting stopped with a next event time of 0 makes the first Update after time 0 begin
        // moving. SetWaypoint reads index 0, so at least one waypoint must be added between Awake
        // and Start.
        m_bStopped = true;
        m_fNextEventTime = 0;
        SetWaypoint();
    }

    #endregion //MonoBehaviour

    public Vector2 Compression
    {
        set { m_vCompression = value; }
    }

    /// <summary>
    /// Adds a waypoint to the internal list.
    /// </summary>
    /// <param name="a_vWaypoint">World-space position for a new waypoint.</param>
    public void AddWaypoint(Vector3 a_vWaypoint)
    {
        m_vWaypoints.Add(a_vWaypoint);
    }

    private void SetWaypoint()
    {
        m_vDirection = (m_vWaypoints[m_nCurrentWaypoint] - transform.position).normalized;
        CalculateDistance();
    }

    private void CalculateDistance()
    {
        m_fDistanceToNext = Vector3.Distance(transform.position, m_vWaypoints[m_nCurrentWaypoint]);
    }

    public void Update()
    {
        if (m_bStopped)
        {
            if (Time.time > m_fNextEventTime)
            {
                m_bStopped = false;
                // Schedules the next stop: with AverageStopDelay 2 and StopDelayRandomness 0.5,
                // the object moves for 1.5 to 2.5 seconds.
                m_fNextEventTime = Time.time + AverageStopDelay + Random.Range(-StopDelayRandomness, StopDelayRandomness);
                
                if (animation != null)
                {
                    animation.Play();
                }
                
                if (m_CSpriteAnim != null)
                {
                    m_CSpriteAnim.Play();
                }
            }
        }
        else
        {
            float fOldDistance = m_fDistanceToNext;
            Vector3 vMove = Time.deltaTime * Speed * m_vDirection;
            vMove.x *= m_vCompression.x;
            vMove.y *= m_vCompression.y;
            transform.position += vMove;
            CalculateDistance();
            // The direction is fixed per waypoint, so the distance starts to grow once a step
            // passes the closest approach, and that counts as arrival.
            if (m_fDistanceToNext > fOldDistance)
            {
                m_nCurrentWaypoint++;
                if (m_nCurrentWaypoint >= m_vWaypoints.Count)
                {
                    if (LiveForever && (WaypointProvider != null))
                    {
                        m_vWaypoints.Clear();
                        m_nCurrentWaypoint = 0;
                        WaypointProvider.GetWaypoints(this);
                        SetWaypoint();
                        // m_bStopped is false in this branch, so the next event time becomes now
                        // and the check below stops the object in this same frame after a refill.
                        if (!m_bStopped)
                        {
                            m_fNextEventTime = Time.time;
                        }
                    }
                    else
                    {
                        Destroy(gameObject);
                        // Returning skips the rotation and timer work for the destroyed object.
                        return;
                    }
                }
                else
                {
                    SetWaypoint();
                }
            }
            // Rotates about z so that local up points along travel: direction (1,0) gives 0 - 90 =
            // -90 degrees.
            transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(m_vDirection.y, m_vDirection.x) * Mathf.Rad2Deg - 90);
            if (Time.time > m_fNextEventTime)
            {
                m_bStopped = true;
                m_fNextEventTime = Time.time + AverageStopTime + Random.Range(-StopTimeRandomness, StopTimeRandomness);
                
                if (animation != null)
                {
                    animation.Stop();
                }
                
                if (m_CSpriteAnim != null)
                {
                    m_CSpriteAnim.Stop();
                }
            }
        }
    }
}
