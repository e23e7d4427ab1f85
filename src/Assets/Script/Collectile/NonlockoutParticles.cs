/*
 * Switches particle emission on this object off while a skippable lockout is active or MetaEnabled
 * is false, and back on otherwise. It registers as a lockout watcher in Start and deregisters in
 * OnDestroy, so each lockout change recomputes this.
 */
using UnityEngine;

[AddComponentMenu("Particles/Mark Non-lockout")]
public class NonlockoutParticles : MonoBehaviour, ILockoutWatcher
{
	protected bool m_metaEnabled = true;
	
	public bool MetaEnabled
	{
		get { return m_metaEnabled; }
		set
		{
			m_metaEnabled = value;
			UpdateVisibility();
		}
	}
	
	public void OnLockoutEnable()
	{
		UpdateVisibility();
	}
	
	public void OnLockoutDisable()
	{
		UpdateVisibility();
	}
		
	protected void UpdateVisibility()
	{
		bool show = MetaEnabled && !SkippableLockout.Active;
		
		// Either emitter may be absent; each one present gets the same flag.
		CustomMeshParticleEmitter customMeshEmitter = GetComponent<CustomMeshParticleEmitter>();
		if (customMeshEmitter)
			customMeshEmitter.m_emit = show;
		
		ParticleEmitter emitter = GetComponent<ParticleEmitter>();
		if (emitter)
			emitter.emit = show;
	}
	
	protected void Start()
	{
		SkippableLockout.RegisterWatcher(this);
	}
	
	protected void OnDestroy()
	{
		SkippableLockout.DeregisterWatcher(this);
	}
}
