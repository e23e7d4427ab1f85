/*
 * Drives a hint button on the GUI that charges up from HintStatus.Fullness. Each frame it fades
 * the button with GUI visibility and moves it to a layer that raycasts skip when the GUI is not
 * interactive. It then eases a displayed fullness toward the real value and picks an icon frame
 * from it. It colours and labels the text according to the current HintMode, and plays a sound and
 * particle burst once per charge. A press forwards to HintStatus.PressedHintButton.
 */
using UnityEngine;


/// <summary>
/// A graphical progress bar that charges from a given 'full' parameter and activates an interaction
/// when it hits 100%
/// </summary>
[AddComponentMenu("GUI/Hint Button")]
public class HintButton : FadingButton3D 
{
	// icon management

	[SerializeField]
	protected Sprite m_icon;

	[SerializeField]
	protected SpriteSequence m_iconSequence;

	[SerializeField]
	protected float m_iconCrossfadeTime = 0.3f;

	[SerializeField]
	protected float m_emptyRate;

	// colours

	[SerializeField]
	protected Color m_fullTextColor;

	[SerializeField]
	protected Color m_notFullTextColor;

    [SerializeField]
    protected Color m_fullBorderTextColor;

    [SerializeField]
    protected Color m_notFullBorderTextColor;

	// label

	[SerializeField]
	protected Local3dText m_label;

    [SerializeField]
    protected Local3dText[] m_borderLabels;

	[SerializeField]
	protected TaggedText m_hintText, m_skipText, m_skipChargingText;


	/// <summary>
	/// Smoothed copy of HintStatus.Fullness: it rises at once but drains at m_emptyRate per second,
	/// so drops animate while gains snap.
	/// </summary>
	protected float m_displayedFullness;


	// hint mechanism

	protected int m_currentIconIndex;

	/// <summary>
	/// False until the first icon change, which snaps; later changes crossfade. It is reset when
	/// the fixed last frame is forced.
	/// </summary>
	protected bool m_animatingIcon;


	[SerializeField]
	protected ParticleEmitter[] m_emitter;


	/// <summary>
	/// Latch so the ready sound and particles fire once; it is cleared when HINT drops below full
	/// or in CANTSKIP.
	/// </summary>
	protected bool m_playedChargedEffect;

	[SerializeField]
	protected AudioClip m_readySFX;


	[SerializeField]
	protected HoverGlow m_hoverGlow;


	protected void OnButtonPressed()
	{
		HintStatus.PressedHintButton();
	}

	protected override void Update()
	{
		if( GameGUIManager.Visible )
		{
			// The fade steps by deltaTime / m_fadeTime and is clamped to 0..1; with m_fadeTime 0.5
			// a full fade takes half a second.
			m_fadeParam = Mathf.Min( 1.0f, m_fadeParam + Time.deltaTime / m_fadeTime );
		}
		else
		{
			m_fadeParam = Mathf.Max( 0.0f, m_fadeParam - Time.deltaTime / m_fadeTime );
		}

		this.gameObject.layer = GameGUIManager.Interactive ? Layer.Default : Layer.IgnoreRaycast;
	


		// fake OOB / wrapping stuff

		if( HintStatus.Fullness > m_displayedFullness )
		{
			m_displayedFullness = HintStatus.Fullness;
		}
		else
		{
			// Example: fullness falls from 1 to 0 with m_emptyRate 2, so the display drains over
			// 0.5 s and never goes below the real value.
			m_displayedFullness = Mathf.Max( HintStatus.Fullness, m_displayedFullness - m_emptyRate * Time.deltaTime );
		}





		if( (MonoBehaviour)HintStatus.RegisteredHintUser )
		{
			// Example: with 5 sprites and fullness 0.6, floor(0.6 * 4) = 2; only a fullness of
			// exactly 1 reaches the last frame.
			int newIconIndex = Mathf.FloorToInt( m_displayedFullness * (m_iconSequence.sprites.Length - 1) );

			// While fully faded out the index is not stored, so the change is applied once the
			// button fades back in.
			if( newIconIndex != m_currentIconIndex && m_fadeParam > 0.0f )
			{
				if( m_animatingIcon )
				{
					m_icon.FadeToSpriteUV( m_iconSequence.sprites[newIconIndex], m_iconCrossfadeTime );
				}
				else
				{
					m_icon.SetSpriteUV( m_iconSequence.sprites[newIconIndex] );
					m_animatingIcon = true;
				}

				m_currentIconIndex = newIconIndex;
			}

			// At full fade the tint write is skipped and the material keeps its last colour.
			if( m_fadeParam != 1.0f )
			{
				m_icon.renderer.material.color = Color.Lerp( Color.clear, Color.white * 0.5f, m_fadeParam );
			}

			// The full colour needs a displayed fullness of exactly 1.0; any lower value uses the
			// not-full colour.
			m_label.renderer.material.color = Color.Lerp( Color.clear, m_displayedFullness == 1.0f ? m_fullTextColor : m_notFullTextColor, m_fadeParam );

            for (int i = 0; i < m_borderLabels.Length; i++)
            {
                m_borderLabels[i].renderer.material.color = Color.Lerp(Color.clear, m_displayedFullness == 1.0f ? m_fullBorderTextColor : m_notFullBorderTextColor, m_fadeParam);
            }

			// This card is a page with hints on it so there is a label generally

			HintMode currentMode = HintStatus.DetectCurrentMode();

			if( currentMode == HintMode.HINT )
			{
				if( m_displayedFullness >= 1.0f )
				{
					m_label.Text = m_hintText;

					foreach( Local3dText label in m_borderLabels )
					{
						label.Text = m_hintText;
					}

					if( !m_playedChargedEffect )
					{
						AudioManager.PlaySFX( m_readySFX );

						foreach( ParticleEmitter emitter in m_emitter )
						{
							emitter.Emit();
						}

						m_playedChargedEffect = true;
					}
				}
				else
				{
					m_playedChargedEffect = false;

					m_label.Text = null;
                    foreach (Local3dText label in m_borderLabels)
                    {
                        label.Text = null;
                    }
				}
			}
			else if( currentMode == HintMode.CANTSKIP )
			{
				m_playedChargedEffect = false;

				m_label.Text = m_skipChargingText;

                foreach (Local3dText label in m_borderLabels)
                {
                    label.Text = m_skipChargingText;
                }
			}
			else if( currentMode == HintMode.SKIP )
			{
				// in SKIP mode

				m_label.Text = m_skipText;

                foreach (Local3dText label in m_borderLabels)
                {
                    label.Text = m_skipText;
                }

				if( !m_playedChargedEffect )
				{
					AudioManager.PlaySFX( m_readySFX );

					foreach( ParticleEmitter emitter in m_emitter )
					{
						emitter.Emit();
					}

					m_playedChargedEffect = true;
				}
			}

			// The glow is allowed only when fully charged.
			if( m_hoverGlow )
			{
				m_hoverGlow.CanGlow = (m_displayedFullness == 1.0f); // HACK!!
			}
		}
		else
		{
			// This card is a motivational quotation or something so we don't show a label

			m_label.Text = null;

            foreach (Local3dText label in m_borderLabels)
            {
                label.Text = null;
            }
			
			// With no hint user the icon is pinned to the last sprite, set once while visible.
			if( m_currentIconIndex != m_iconSequence.sprites.Length - 1 && m_fadeParam > 0.0f ) // HACK: this card doesn't show any hints so we hardcode its icon
			{
				m_currentIconIndex = m_iconSequence.sprites.Length - 1;
				m_icon.SetSpriteUV( m_iconSequence.sprites[m_currentIconIndex] );
				m_animatingIcon = false;
			}

			m_icon.renderer.material.color = Color.Lerp( Color.clear, Color.white * 0.5f, m_fadeParam );

			if( m_hoverGlow ) // HACK!!
			{
				m_hoverGlow.CanGlow = true;
			}
		}
	}
}
