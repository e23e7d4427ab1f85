/*
 * Fire logs a message, then emits from the assigned particle emitter.
 */
using UnityEngine;

public class FireParticleEmitter : MonoBehaviour {
	
	public ParticleEmitter m_emitter;
	
	void Fire(){
		
		Debug.Log("pow");
		m_emitter.Emit();
	}
}
