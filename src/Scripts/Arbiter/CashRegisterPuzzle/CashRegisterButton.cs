using UnityEngine;
using System.Collections;

/// <summary>
/// button on the cash register puzzle.  When pressed, adds a character
/// to the code that the player enters.
/// </summary>
[RequireComponent(typeof(Sprite))]
public class CashRegisterButton : MonoBehaviour {

	/// <summary>
	/// Register to which this button belongs.
	/// </summary>
    [SerializeField]
	protected CashRegister m_register;
	
	/// <summary>
	/// Character this button adds to the player's code.
	/// </summary>
    [SerializeField]
	protected string m_char;
	
	/// <summary>
	/// Sound this button makes when it is pressed.
	/// </summary>
    [SerializeField]
	protected AudioClip m_sound;
	
	/// <summary>
	/// UV information describing how the button looks
	/// when it is pressed.
	/// </summary>
	protected SpriteUV m_downUV;
	
	/// <summary>
	/// How long to leave the button down before letting it back up.
	/// </summary>
    [SerializeField]
	protected float m_upDelay = 0.3f;
	
	/// <summary>
	/// How long to spend transitioning between visual states.
	/// </summary>
    [SerializeField]
	protected float m_transitionTime = 0.1f;

	/// <summary>
	/// Records UV information for the button in its down state.
	/// </summary>
	protected void Awake() {
		m_downUV = GetComponent<Sprite>().m_spriteUV;
		GetComponent<Sprite>().SetSpriteUV(null);
	}
	
	/// <summary>
	/// Called directly by input when we go down.  Presses the button.
	/// </summary>
	/// <param name="pos">The position of the input when it went down.  Not used.</param>
	protected void OnInputDown(Vector2 pos)
	{
		m_register.CurrentCode += m_char;
		if (m_sound != null) {
			AudioManager.PlaySFX(m_sound);
		}
		StartCoroutine(AnimateButton());
	}
	
	/// <summary>
	/// Animates the button going up and down.  Interpolates between
	/// up and down UV states.
	/// </summary>
	/// <returns>Null</returns>
	protected IEnumerator AnimateButton()
	{
		GetComponent<Sprite>().FadeToSpriteUV(m_downUV, m_transitionTime);
		yield return new WaitForSeconds(m_upDelay);
		GetComponent<Sprite>().FadeToSpriteUV(null, m_transitionTime);
	}
	
}
