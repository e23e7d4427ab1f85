using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Emits shrubs at the positions of the shrub prefabs. Typically a close-up, so flying
/// clusters of bushes happen, but the emitter does not move with the bushes.
/// </summary>
public class ShrubEmitter : MonoBehaviour
{
    public GameObject[] m_shrubs;

    public float m_scaleVariance; //e.g. 0.1 for 10% scale up or down from standard instantiate

    public float m_emitRate; //emit rate (per sec)
    public float m_emitRateVariance; //variance in emit rate

    public Vector3 m_emitPosVariance; //variance in emit pos

    public Vector3 m_shrubSpeed; //shrub speed over time

    public float m_dieOffDistance; //die off distance from emitter

    public float m_prewarmTime; //amount to prewarm by
    
    public bool m_randomRotation; //whether to spawn with a random rotation

    /// <summary>
    /// Each entry must be a valid index into m_shrubs. The array must not be empty, since every
    /// emit reads the current entry.
    /// </summary>
    public int[] m_elementLoop; //index into shrub array

    protected List<GameObject> m_activeShrubs;
    protected float m_charge;
    protected float m_chargeRate;
    protected int m_elementIndex;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected void Awake()
    {
        // Created before prewarming, because Simulate iterates this list.
        m_activeShrubs = new List<GameObject>();
        //start off at a random charge rate
        m_chargeRate = m_emitRate + 
			        Random.Range(-m_emitRateVariance, m_emitRateVariance);

        //prewarm
        for (float time = 0f; 
            time < m_prewarmTime;
            time += 0.05f)
        {
            // Prewarm runs in fixed 0.05 s steps, so a prewarm time of 1 gives about 20 steps.
            Simulate(0.05f);
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    protected void Update()
    {
        Simulate(Time.deltaTime);
    }
    
    /// <summary>
    /// Simulate the specified deltaTime.
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    protected void Simulate(float deltaTime)
    {
        //move all shrubs
        foreach (GameObject obj in m_activeShrubs)
        {
            obj.transform.position = obj.transform.position + m_shrubSpeed * deltaTime;
        }

        //charge up
        m_charge += m_chargeRate * deltaTime;
		
		//check for charge reset
		if (m_charge >= 1)
		{
			// Subtracting rather than zeroing keeps the surplus. At most one shrub is emitted per
			// call, so at a rate above 1/deltaTime the excess charge carries over to later frames.
			m_charge -= 1;
		
	        //time to emit another one
	        GameObject emitObj = m_shrubs[m_elementLoop[m_elementIndex]];
	        m_elementIndex = Mathfx.Repeat(m_elementIndex + 1, m_elementLoop.Length);
	
	        // The offset is up to plus or minus m_emitPosVariance on each axis. Random rotation is
	        // yaw only, in whole degrees from 0 to 359.
	        GameObject instObj =
                (GameObject)(Instantiate(
                emitObj, //object
                //position
                emitObj.transform.position + 
					Vector3.Scale(m_emitPosVariance, new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f))),
			    //rotation
			    m_randomRotation ? 
               		Quaternion.Euler(0, Random.Range(0, 360), 0) : 
					emitObj.transform.rotation));
			
			// A variance of 0.1 gives between 0.9 and 1.1 times the prefab's scale.
			instObj.transform.localScale = 
					instObj.transform.localScale * 
						(1 + Random.Range(-m_scaleVariance, m_scaleVariance));
	
	        m_activeShrubs.Add(instObj);
			
			//refresh charge rate
	        m_chargeRate = m_emitRate + 
						Random.Range(-m_emitRateVariance, m_emitRateVariance);
		}

        // Shrubs are stored oldest first. Every shrub before the first one still within
        // m_dieOffDistance is destroyed. If none is within that distance, nothing is removed.
        for (int shrubNum = 0; shrubNum < m_activeShrubs.Count; shrubNum++)
        {
            //check distance
            if (Vector3.Distance(transform.position, m_activeShrubs[shrubNum].transform.position) < m_dieOffDistance)
            {
                for (int destroyShrubNum = 0; destroyShrubNum < shrubNum; destroyShrubNum++)
                {
                    Destroy(m_activeShrubs[destroyShrubNum]);
				}
                m_activeShrubs.RemoveRange(0, shrubNum);
                break;
            }
        }
    }
    
    /// <summary>
    /// Raises the disable event.
    /// </summary>
    protected void OnDisable()
    {
        //destroy extant shrubs
        for (int shrubNum = 0; shrubNum < m_activeShrubs.Count; shrubNum++)
        {
            Destroy(m_activeShrubs[shrubNum]);
		}
		m_activeShrubs.Clear();
    }
}
