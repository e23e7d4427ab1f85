/*
 * Plays the optional sound effect and moves the linked dial by m_adjustment symbols when input is
 * released.
 */
using UnityEngine;

[AddComponentMenu("Activity/Linear Combo Lock/Adjuster Button")]
public class LinearComboDialButton : MonoBehaviour {
	public LinearComboDial m_dial;

	public AudioClip m_sfx;
	public int m_adjustment;

	protected void OnInputUp(Vector2 pos) {
		if (m_sfx) {
			AudioManager.PlaySFX(m_sfx);
		}

		m_dial.Move(m_adjustment);
	}
}
