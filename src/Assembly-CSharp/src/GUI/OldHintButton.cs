/*
 * Shows hint fullness by moving the borders of two stacked button sprites, and fades a label
 * sprite between the hint, can't-skip and skip images. Update reacts once to each mode change,
 * then tracks fullness changes every frame in HINT and CANTSKIP. In HINT, the label shows only
 * while fullness is exactly 1.
 */
using UnityEngine;

public class OldHintButton : MonoBehaviour
{
	public SpriteUV m_hintLabel;
	public SpriteUV m_cantSkipLabel;
	public SpriteUV m_skipLabel;
	
	public Sprite m_fullButtonSprite;
	public Sprite m_backgroundButtonSprite;
	public Sprite m_labelSprite;
	
	public float m_fadeDuration = 0.5f;
	
	float m_orbHeight = 0.74342f;
	float m_orbAltitude = 0.02632f;
	
	/// <summary>
	/// m_mode starts at the enum's default value, so the switch runs on the first frame only if the
	/// detected mode differs from it.
	/// </summary>
	HintMode m_mode;
	float m_fullness;
	bool m_labelVisible;
	
	void Start()
	{
		m_fullness = HintStatus.Fullness;
		SetButtonFullness(m_fullness);
	}
	
	void Update()
	{
		HintMode newMode = HintStatus.DetectCurrentMode();
		
		if (m_mode != newMode)
		{
			m_mode = newMode;
			
			switch (m_mode)
			{
			case HintMode.SKIP:
				// SKIP always draws the orb full, whatever HintStatus.Fullness says.
				SetButtonFullness(1);
				m_labelSprite.FadeToSpriteUV(m_skipLabel, m_fadeDuration);
				m_labelVisible = true;
				break;
			case HintMode.CANTSKIP:
				m_labelSprite.FadeToSpriteUV(m_cantSkipLabel, m_fadeDuration);
				m_labelVisible = true;
				break;
			case HintMode.HINT:
				if (HintStatus.Fullness == 1)
				{
					m_labelSprite.FadeToSpriteUV(m_hintLabel, m_fadeDuration);
					m_labelVisible = true;
				}
				else
				{
					m_labelSprite.FadeToSpriteUV(null, m_fadeDuration);
					m_labelVisible = false;
				}
				break;
			}
		}
		
		// SKIP is excluded here, so the orb stays full and its label is left unchanged while
		// skipping.
		if (m_mode == HintMode.HINT || m_mode == HintMode.CANTSKIP)
		{
			if (m_mode == HintMode.HINT)
			{
				if (m_fullness != HintStatus.Fullness)
				{
					m_fullness = HintStatus.Fullness;
					SetButtonFullness(m_fullness);
				}
				
				// These two checks keep the label in step with fullness even when the mode has not
				// changed.
				if (m_labelVisible && m_fullness < 1)
				{
					m_labelVisible = false;
					m_labelSprite.FadeToSpriteUV(null, m_fadeDuration);
				}
				
				if (!m_labelVisible && m_fullness == 1)
				{
					m_labelVisible = true;
					m_labelSprite.FadeToSpriteUV(m_hintLabel, m_fadeDuration);
				}
			}
			else
			{
				float fullness = HintStatus.Fullness;
				
				if (m_fullness != fullness)
				{
					m_fullness = fullness;
					SetButtonFullness(m_fullness);
				}
			}
		}
	}
	
	void SetButtonFullness(float fullness)
	{
		m_fullness = fullness;
		
		// For fullness 0.5, pos = 0.5 × 0.74342 + 0.02632 ≈ 0.398. The full sprite's top border
		// becomes 0.602 and the background's bottom border 0.398, so both sprites meet at the same
		// height.
		float pos = fullness * m_orbHeight + m_orbAltitude;
		
		m_fullButtonSprite.m_topBorder = 1 - pos;
		m_backgroundButtonSprite.m_bottomBorder = pos;
		
		m_fullButtonSprite.SyncWithAtlas();
		m_backgroundButtonSprite.SyncWithAtlas();
	}
	
	void OnButtonPressed()
	{
		HintStatus.PressedHintButton();
	}
}
