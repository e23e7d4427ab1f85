/*
 * Each frame, sets label text and color from the HintStatus mode while a hint user that is a
 * MonoBehaviour is registered. Otherwise it clears the label and lets the button glow. The ready
 * sound and particles fire once per charge, and the flag resets in CANTSKIP or in a partial HINT.
 */
using UnityEngine;

[AddComponentMenu("GUI/Simple Hint Button")]
public class SimpleHintButton : MonoBehaviour
{
	[SerializeField] protected Color m_fullTextColor;
	[SerializeField] protected Color m_notFullTextColor;
	
	[SerializeField] protected Local3dText m_label;		// A label on top of the icon
	
	[SerializeField] protected TaggedText m_hintText;
	[SerializeField] protected TaggedText m_skipText;
	[SerializeField] protected TaggedText m_skipChargingText;
	
	[SerializeField] protected ParticleEmitter[] m_emitter;
	[SerializeField] protected AudioClip m_readySFX;
	
	// Optional
	[SerializeField] protected HoverGlow m_hoverGlow;
	
	protected bool m_playedChargedEffect = false;
	
	// Events
	private void OnInputDown()
	{
		HintStatus.PressedHintButton();
	}
	
	protected void Update()
	{
		// The cast plus Unity's object test is false when there is no user, when the user is not a
		// MonoBehaviour, or when it has been destroyed.
		if (HintStatus.RegisteredHintUser as MonoBehaviour)
		{
			HintMode mode = HintStatus.DetectCurrentMode();
			
			if (mode == HintMode.HINT)
			{
				// In HINT the label shows only when fully charged. A partial charge leaves it
				// blank.
				if (HintStatus.Fullness >= 1)
				{
					m_label.Text = m_hintText;
					
					m_label.renderer.material.color = m_fullTextColor;
					
					if (!m_playedChargedEffect)
					{
						AudioManager.PlaySFX(m_readySFX);
						
						for (int i = 0; i < m_emitter.Length; ++i)
						{
							m_emitter[i].Emit();
						}
						
						m_playedChargedEffect = true;
					}
				}
				else
				{
					m_playedChargedEffect = false;
					m_label.Text = null;
				}
			}
			else if (mode == HintMode.CANTSKIP)
			{
				m_label.Text = m_skipChargingText;
				m_label.renderer.material.color = m_notFullTextColor;
				m_playedChargedEffect = false;
			}
			else if (mode == HintMode.SKIP)
			{
				m_label.renderer.material.color = m_fullTextColor;
				m_label.Text = m_skipText;
				
				// SKIP does not reset the flag, so arriving from a charged HINT does not replay
				// the effect.
				if (!m_playedChargedEffect)
				{
					AudioManager.PlaySFX(m_readySFX);
					
					for (int i = 0; i < m_emitter.Length; ++i)
					{
						m_emitter[i].Emit();
					}
					
					m_playedChargedEffect = true;
				}
			}
			
			if (m_hoverGlow)
			{
				// The button glows only at a fullness of exactly 1.
				m_hoverGlow.CanGlow = HintStatus.Fullness == 1;
			}
		}
		else
		{
			m_label.Text = null;
			
			if (m_hoverGlow)
			{
				m_hoverGlow.CanGlow = true;
			}
		}
	}
}
