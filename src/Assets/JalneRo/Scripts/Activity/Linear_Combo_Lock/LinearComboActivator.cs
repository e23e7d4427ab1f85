/*
 * On input release, plays the optional sound, then has the puzzle check its dials and randomize
 * them if the combination is wrong.
 */
using UnityEngine;

[AddComponentMenu("Activity/Linear Combo Lock/Activator Button")]
public class LinearComboActivator : MonoBehaviour {
	public LinearComboPuzzle m_puzzle;

	public AudioClip m_sfx;

	protected void OnInputUp(Vector2 pos) {
		if (m_sfx) {
			AudioManager.PlaySFX(m_sfx);
		}

		m_puzzle.CheckCompleted();
	}
}
