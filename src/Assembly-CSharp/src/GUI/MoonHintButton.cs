/*
 * Drives a hint button whose moon fill, label text and label colors follow HintStatus every frame.
 * Update slides the button in from an offscreen offset as the game GUI becomes visible, eases the
 * drawn fill toward the target fullness by scrubbing an animation clip, and then picks the label
 * text from the current hint mode. A ready sound and particle burst fire once per charge, and
 * m_playedChargedEffect blocks repeats until the mode or fullness falls back. Start records the
 * resting position that Update slides toward.
 */
using UnityEngine;

[AddComponentMenu("GUI/Moon Hint Button")]
public class MoonHintButton : GameGUIItem
{ 
	[SerializeField] protected float m_fadeTime = 0.5f;					// Time to fade to 0 or 1
	[SerializeField] protected float m_emptyRate;		// Rate of partial transition towards empty
	[SerializeField] protected float m_fillRate;			// Rate of partial transition towards full
	[SerializeField] protected float m_offscreenDistance = 150;
	
	// Colors
	[SerializeField] protected Color m_fullTextColor;
	[SerializeField] protected Color m_notFullTextColor;
	[SerializeField] protected Color m_fullBorderTextColor;
	[SerializeField] protected Color m_notFullBorderTextColor;
	
	[SerializeField] protected Local3dText m_label;		// A label on top of the icon
	[SerializeField] protected Local3dText[] m_borderLabels;
	
	[SerializeField] protected TaggedText m_hintText;
	[SerializeField] protected TaggedText m_skipText;
	[SerializeField] protected TaggedText m_skipChargingText;
	
	[SerializeField] protected ParticleEmitter[] m_emitter;
	[SerializeField] protected AudioClip m_readySFX;
	
	// Animation
	[SerializeField] protected Animation m_animation;
	
	// Optional
	[SerializeField] protected HoverGlow m_hoverGlow;
	
	protected float m_displayedFullness = 0;							// Displayed amount of moon color
	protected int m_currentIconIndex = 0;								// Index in the icon array of the icon currently displayed
	
	protected bool m_animatingIcon = false;
	
	protected bool m_playedChargedEffect;
	
	protected float m_fadeParam;
	protected Vector3 m_initialPosition;
		
	/// <summary>
	/// The setter jumps the clip to the clamped fraction of its length, samples that pose and
	/// stops, so the clip never plays on its own. For example, a value of 0.5 on a 2 s clip shows
	/// the pose at 1 s.
	/// </summary>
	protected float MoonFullness
	{
		get { return m_moonfullness; }
		set
		{
			m_moonfullness = value;
							
			float time = Mathf.Clamp01(value);
		
			m_animation.Play();
			m_animation[m_animation.clip.name].time = Mathf.Lerp(0, m_animation.clip.length, time);
			m_animation.Sample();
			m_animation.Stop();
		}
	}
	
	protected float m_moonfullness = 0;
	
	// Events
	private void OnInputDown()
	{
		HintStatus.PressedHintButton();
	}
	
	// MonoBehaviour Interface
	protected void Start()
	{
		m_initialPosition = transform.position;
	}
	
	protected override void Update()
	{
		if (GameGUIManager.Visible)
		{
			// m_fadeParam moves between 0 and 1 over m_fadeTime seconds. With 0.5 s, a 0.1 s frame
			// changes it by 0.2.
			m_fadeParam = Mathf.Min(1, m_fadeParam + Time.deltaTime / m_fadeTime);
		}
		else
		{
			m_fadeParam = Mathf.Max(0, m_fadeParam - Time.deltaTime / m_fadeTime);
		}
		
		// Raycasts reach the button only while the GUI is interactive.
		gameObject.layer = GameGUIManager.Interactive ? Layer.Default : Layer.IgnoreRaycast;
		// At m_fadeParam 0 the button sits m_offscreenDistance to the right of its resting place.
		// SmoothStep eases the slide at both ends.
		transform.position = Vector3.Lerp(m_initialPosition + Vector3.right * m_offscreenDistance, m_initialPosition, Mathf.SmoothStep(0, 1, m_fadeParam));
	
		// The fill climbs at m_fillRate and drains at m_emptyRate. Min and Max stop it exactly at
		// the target instead of overshooting.
		if (m_displayedFullness > MoonFullness)
		{
			MoonFullness = Mathf.Min(m_displayedFullness, MoonFullness + m_fillRate * Time.deltaTime);
		}
		else
		{
			MoonFullness = Mathf.Max(m_displayedFullness, MoonFullness - m_emptyRate * Time.deltaTime);
		}
		
		// The target is read after the easing step, so the fill chases the value sampled on the
		// previous frame.
		m_displayedFullness = HintStatus.Fullness;
		HintMode newMode = HintStatus.DetectCurrentMode();
		
		if (newMode == HintMode.HINT)
		{
			if (m_displayedFullness >= 1)
			{
				m_label.Text = m_hintText;
				
				for (int i = 0; i < m_borderLabels.Length; ++i)
				{
					m_borderLabels[i].Text = m_hintText;
				}
				
				// The flag is set even when the GUI is hidden, so the effect is not replayed later
				// when the GUI reappears.
				if (!m_playedChargedEffect)
				{
					if (GameGUIManager.Visible)
					{
						AudioManager.PlaySFX(m_readySFX);
						
						for (int i = 0; i < m_emitter.Length; ++i)
						{
							m_emitter[i].Emit();
						}
					}
					
					m_playedChargedEffect = true;
				}
			}
			else
			{
				// Clearing the flag lets the ready effect play again the next time the button is
				// fully charged.
				m_playedChargedEffect = false;
				m_label.Text = null;
				for (int i = 0; i < m_borderLabels.Length; ++i)
				{
					m_borderLabels[i].Text = null;
				}
			}
		}
		else if (newMode == HintMode.CANTSKIP)
		{
			m_playedChargedEffect = false;
			
			m_label.Text = m_skipChargingText;
			for (int i = 0; i < m_borderLabels.Length; ++i)
			{
				m_borderLabels[i].Text = m_skipChargingText;
			}
		}
		else if (newMode == HintMode.SKIP)
		{
			m_label.Text = m_skipText;
			for (int i = 0; i < m_borderLabels.Length; ++i)
			{
				m_borderLabels[i].Text = m_skipText;
			}
			
			// SKIP never clears the flag, so going straight from a charged HINT to SKIP does not
			// replay the effect.
			if (!m_playedChargedEffect)
			{
				if (GameGUIManager.Visible)
				{
					AudioManager.PlaySFX(m_readySFX);
						
					for (int i = 0; i < m_emitter.Length; ++i)
					{
						m_emitter[i].Emit();
					}
				}
				
				m_playedChargedEffect = true;
			}
		}
		
		if (m_hoverGlow)
		{
			// The test uses exact equality, so a fill of 0.999 does not glow.
			m_hoverGlow.CanGlow = m_displayedFullness == 1;
		}
		
		// Label colors fade from clear by m_fadeParam, so the text fades together with the slide.
		m_label.renderer.material.color = Color.Lerp(Color.clear, m_displayedFullness == 1 ? m_fullTextColor : m_notFullTextColor, m_fadeParam);
		for (int i = 0; i < m_borderLabels.Length; ++i)
		{
			m_borderLabels[i].renderer.material.color = Color.Lerp(Color.clear, m_displayedFullness == 1 ? m_fullBorderTextColor : m_notFullBorderTextColor, m_fadeParam);
		}
	}
}
