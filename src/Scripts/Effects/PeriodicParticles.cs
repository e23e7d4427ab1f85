using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// This class handles randomly emitting particles, used in dressed
/// forest trees and the garden to give the scene a 'living' feeling.
/// </summary>
[AddComponentMenu("Effects/Periodic Particles")]
public class PeriodicParticles : MonoBehaviour, IMetaStateControlled {
    public float m_minDelay = 2; // min emission delay
    public float m_maxDelay = 8; // max emission delay
    public float m_missedDelay = 1; // time to retry emitting after a miss

	public AudioClip[] m_sfx;
    
    [HideInInspector]
    public LinkedBool[] m_info;
    protected ParticleEmitter m_emitter;
    public MetaState Controller
    {
        get
        {
            if ((Application.isEditor && !Application.isPlaying) || !m_controller)
				m_controller = MetaState.FindController(transform);
            return m_controller;
        }
        set { m_controller = value; }
    }
    protected MetaState m_controller;
    
    public void SyncToMetaState()
    {
        if (Controller != null)
            Controller.StandardSync(this, ref m_info, delegate(LinkedBool lb) { lb.val = true; });
    }
    
    public void OnMetaStateChange()
    {
        
    }
    
    protected IEnumerator Start()
    {
        m_emitter = GetComponent<ParticleEmitter>();
        while (true) {
            yield return new WaitForSeconds(UnityEngine.Random.Range(m_minDelay,
                                                        m_maxDelay));
            while (SkippableLockout.Active
            	|| Controller && !m_info[Controller.State].val)
                yield return new WaitForSeconds(m_missedDelay);
	        
            AudioManager.PlaySFX(m_sfx);
            m_emitter.Emit();
        }
    }
}
