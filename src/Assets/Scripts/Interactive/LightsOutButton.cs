/*
 * Lights Out cell: an active press flips this button and each connected one, then asks the puzzle
 * to check for completion.
 */
using UnityEngine;

[RequireComponent (typeof(Sprite))]
public class LightsOutButton : MonoBehaviour {
	public LightsOutButton[] ConnectedButtons;

	private bool m_bOn;
	private SpriteUV m_COnSprite;

	public void Start() {
		// The lit UV is cached before On is first set, because the off state clears the sprite's
		// UV to null.
		m_COnSprite = GetComponent<Sprite>().m_spriteUV;

		if (LightsOutPuzzle.IsRandomStart)
			On = Random.value > 0.5f;
		else
			On = false;
	}

	public void OnInputDown() {
		if (LightsOutPuzzle.IsActive) {
			On = !On;
			foreach (LightsOutButton button in ConnectedButtons) {
				button.On = !button.On;
			}
			LightsOutPuzzle.CheckComplete();
		}
	}
	public bool On {
		get { return m_bOn; }
		set {
			m_bOn = value;
			GetComponent<Sprite>().SetSpriteUV(m_bOn ? m_COnSprite : null);
		}
	}
}
