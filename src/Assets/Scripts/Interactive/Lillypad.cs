/*
 * Drifting lily pad. It starts at a random point within Radius of Centre. Each click, or a
 * one-time delayed automatic push, gives it a random direction and speed, which Damping drains per
 * second.
 */
using UnityEngine;

public class Lillypad : MonoBehaviour {
	public Transform Centre;
	public float Radius;
	public float AverageImpulse;
	public float ImpulseRandomness;
	public float Damping;
	public AudioClip[] ClickSounds;
	public float InitialMoveDelay;

	private Vector3 m_vCurrentDirection;
	private float m_fCurrentSpeed;

	private void Start() {
		float l_fStartAngle = Random.Range(-Mathf.PI, Mathf.PI);
		// Picking the radius uniformly places more starts near the centre than near the rim.
		float l_fStartRadius = Random.Range(0.0f, Radius);
		Vector3 l_vStartPosition = Centre.position + new Vector3(Mathf.Cos(l_fStartAngle), Mathf.Sin(l_fStartAngle), 0) * l_fStartRadius;
		l_vStartPosition.z = transform.position.z;
		transform.position = l_vStartPosition;

		m_fCurrentSpeed = 0;
		m_vCurrentDirection = Vector3.zero;
	}
	
	private void Update() {
		if (m_fCurrentSpeed > 0) {
			m_fCurrentSpeed -= Damping * Time.deltaTime;
			if (m_fCurrentSpeed < 0 ) {
				m_fCurrentSpeed = 0;
			}
			else {
				Vector3 l_vNewPosition = transform.position + (m_vCurrentDirection * m_fCurrentSpeed);
				// Z is flattened to Centre so the boundary distance is measured in the plane.
				l_vNewPosition.z = Centre.position.z;
				float l_fInsideDistance = Vector3.Distance(l_vNewPosition, Centre.position);
				// If a full-speed step would overshoot the circle, the overshoot is taken off the
				// speed. For example, speed 1 with an overshoot of 0.3 leaves 0.7.
				if (l_fInsideDistance > Radius) {
					m_fCurrentSpeed -= (l_fInsideDistance - Radius);
				}
				transform.position += m_vCurrentDirection * m_fCurrentSpeed * Time.deltaTime;
			}
		}
		else if (InitialMoveDelay > 0 && Layer.IsInputLayer(gameObject)) {
			// The automatic first push counts down only while the pad is at rest and its layer
			// takes input.
			InitialMoveDelay -= Time.deltaTime;
			if (InitialMoveDelay <= 0)
				OnInputDown();
		}
	}

	public void OnInputDown() {
		AudioManager.PlaySFX(ClickSounds);
		float l_fAngle = Random.Range(-Mathf.PI, Mathf.PI);
		m_vCurrentDirection = new Vector3(Mathf.Cos(l_fAngle), Mathf.Sin(l_fAngle), 0);
		m_fCurrentSpeed = AverageImpulse + Random.Range(-ImpulseRandomness, ImpulseRandomness);
		// Zeroing the delay cancels the automatic push once any push has happened.
		InitialMoveDelay = 0;
	}
}
