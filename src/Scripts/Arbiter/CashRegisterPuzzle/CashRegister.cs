using UnityEngine;
using System.Collections;

/// <summary>
/// Driver for the cash register puzzle.
/// </summary>
public class CashRegister : Puzzle {

	/// <summary>
	/// Code that the player enters.
	/// </summary>
    [SerializeField]
	protected string m_code = "123";
	
	/// <summary>
	/// Code as of the most recent button pressed.  This is a state
	/// variable that gets updated after the last character in the
	/// button code.
	/// </summary>
    protected string m_currentCode;
	
	/// <summary>
	/// Actions to perform if the player enters the wrong code.
	/// </summary>
    [SerializeField]
	protected ActionQueue m_onFailure;

	/// <summary>
	/// Character images used for displaying the player's current code.
	/// </summary>
    [SerializeField]
	protected SpriteText[] m_chars;
	
	/// <summary>
	/// Hatch image.
	/// </summary>
    [SerializeField]
	protected Sprite[] m_flags;
	
	/// <summary>
	/// UV information corresponding to lit characters images.
	/// </summary>
	protected SpriteUV[] m_uvs;

	/// <summary>
	/// Current code of the player.  Setting this property will update display
	/// strings and check the code on the fly.
	/// </summary>
	public string CurrentCode {
		get {
			return m_currentCode;
		}
		set {
			m_currentCode = value;
			// m_chars must have at least as many entries as m_flags. Slots past the end of the
			// entered code are blanked.
			for (int flagIndex = 0; flagIndex < m_flags.Length; flagIndex++) {
				if (flagIndex >= m_currentCode.Length) {
					m_flags[flagIndex].SetSpriteUV(null);
					m_chars[flagIndex].Text = string.Empty;
				} else {
					// Restores the lit UV captured in Awake for this slot.
					m_flags[flagIndex].SetSpriteUV(m_uvs[flagIndex]);
					m_chars[flagIndex].Text = m_currentCode[flagIndex].ToString();
				}
			}
			// With code "123", "12" does nothing, "124" fails and "123" completes. A string longer
			// than the code neither completes nor fails.
			if (m_currentCode == m_code) {
				StartCoroutine(OnCompleted());
			} else if (m_currentCode.Length == m_code.Length) {
				StartCoroutine(OnFailed());
			}
		}
	}
	
	/// <summary>
	/// Setup my UV array.
	/// </summary>
	protected void Awake()
	{
		// The UVs must be captured before the code is cleared below, because clearing sets every
		// flag's UV to null.
		m_uvs = new SpriteUV[m_flags.Length];
		for (int flagIndex = 0; flagIndex < m_uvs.Length; flagIndex++) {
			m_uvs[flagIndex] = m_flags[flagIndex].GetSpriteUV();
		}
		CurrentCode = string.Empty;
	}
	
	/// <summary>
	/// Called if the player enters the wrong code.  This resets the
	/// player's code and performs failure actions.
	/// </summary>
	/// <returns>Null.</returns>
	protected IEnumerator OnFailed()
	{
		// The wrong code stays on display until the failure actions finish, and only then is it
		// reset.
		yield return m_onFailure.StartActionQueue();
		CurrentCode = string.Empty;
	}
	
}
