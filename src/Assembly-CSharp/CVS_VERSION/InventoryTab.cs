/*
 * Runs the inventory tab, which is a singleton. It raises and lowers by scrubbing
 * m_raisingAnimation to m_raisingParameter, and shows one tooltip. An item tooltip takes priority
 * over the newest unexpired custom tip. Show and ShowCustomTip restart the auto-hide countdown,
 * and the countdown runs down only while the tab is fully raised with no tip showing. A requested
 * new-tip effect waits until the tab is fully raised, and it holds back tooltip fade-in and text
 * changes until it plays.
 */
using System.Collections.Generic;

using UnityEngine;


[AddComponentMenu( "GUI/Inventory/Inventory Tab" )]
public class InventoryTab : MonoBehaviour 
{
	public Sprite m_inventoryTabBackground;

	public float m_tooltipFadeInTime;
	public float m_tooltipFadeOutTime;

	public float m_touchScreenTooltipActiveTime;

	public PixelCorrectSpriteText m_tooltipTextDisplay;

	public float m_stayUpDuration;
	public float m_itemShowTime = 1.0f;

	public AnimationClip m_raisingAnimation;

	public AudioClip m_risingSFX;       
	public AudioClip m_loweringSFX;


	public Animation m_newTipAnimation;
	public AudioClip m_newTipSFX;


	public float m_largeItemSizeParameter;


	private static InventoryTab s_instance;

	private float m_tooltipAlpha;


	private SpriteUV m_inventoryTabBackgroundUV;


	private float m_autoHideCountdown;

	private float m_raisingParameter;

	private List<Tooltip> m_customTips = new List<Tooltip>();

    private bool m_doNewTipEffect;

	private Tooltip m_itemTip;

	public static void SetItemTooltip( InventoryItem item )
	{
		if( item == null )
		{
			s_instance.m_itemTip = null;
		}
		else
		{
			// An item with no quantity shows its seek name instead. A duration of 0 makes the tip
			// expire now, so Update drops it on a later frame unless it is set again.
			s_instance.m_itemTip = new Tooltip( (item.Quantity > 0) ? LocalText.Get( item.m_name ) : LocalText.Get( item.m_seekName ), 0.0f );
		}
	}

	public static bool ForceHide { get; set; }
	public static bool ForceShow { get; set; }

	public static void Show()
	{
		ForceHide = false;

		// The rising sound plays only when the countdown had run out, meaning the tab was lowered
		// or lowering.
		if( s_instance.m_autoHideCountdown <= 0.0f )
		{
			AudioManager.PlaySFX( s_instance.m_risingSFX );
		}

		s_instance.m_autoHideCountdown = s_instance.m_stayUpDuration;
	}

	public static void ResetAutoHideCountdown()
	{
		// The countdown is extended only when the tab is at least partly raised and not
		// force-hidden, so hovering keeps the tab up but never raises it.
		if( s_instance.m_raisingParameter > 0.0f && !ForceHide )
		{
			s_instance.m_autoHideCountdown = s_instance.m_stayUpDuration;
		}
	}

	public static void ShowCustomTip( string text, float duration )
	{
		Show();
		// Custom tips pile up until a level load clears them. Update shows the newest tip that has
		// not expired.
		s_instance.m_customTips.Add( new Tooltip( text, duration ) );
	}

	public static void ShowItemAcquisitionTip( InventoryItem item )
	{
		ShowCustomTip( LocalText.Get( item.m_name ), s_instance.m_itemShowTime );
	}

    public static void PlayNewTipAnimation()
    {
        s_instance.m_doNewTipEffect = true;
    }

	public static float LargeItemSizeParameter { get { return s_instance.m_largeItemSizeParameter; } }

	public static float LargeItemSizeParameterClamp { get; set; }

	private void Awake()
	{
		if( s_instance != null )
		{
			Debug.LogWarning( "Multiple instances of InventoryTab singleton." );
		}
		else
		{
			s_instance = this;
		}

		if( m_inventoryTabBackground )
		{
			m_inventoryTabBackgroundUV = m_inventoryTabBackground.GetSpriteUV();
		}
	}
	
    private void OnLevelWasLoaded()
    {
        s_instance.m_customTips.Clear();
		ForceShow = false;
		ForceHide = false;
    }

	protected void Update()
	{
		if( HybridInput.LastHovered == this.gameObject )
		{
			ResetAutoHideCountdown();
		}

		// The tab rises while the countdown runs or ForceShow is set, and ForceHide overrides
		// both.
		if( (m_autoHideCountdown > 0.0f || ForceShow) && !ForceHide )
		{
			m_raisingParameter += Time.deltaTime;

			if( m_raisingParameter >= m_raisingAnimation.length && m_doNewTipEffect )
			{
				m_doNewTipEffect = false;

				AudioManager.PlaySFX( m_newTipSFX );
				m_newTipAnimation.Play();
			}
		}
		else
		{
			m_autoHideCountdown = 0.0f;

			// The parameter was clamped to exactly the clip length on the last raised frame, so
			// the lowering sound plays only on the first frame of lowering.
			if( m_raisingParameter == m_raisingAnimation.length )
			{
				AudioManager.PlaySFX( m_loweringSFX );
			}

			m_raisingParameter -= Time.deltaTime;
		}
		
		m_raisingParameter = Mathf.Clamp( m_raisingParameter, 0.0f, m_raisingAnimation.length );

		// Play, set time, Sample, then Stop poses the tab at m_raisingParameter without letting
		// the animation advance by itself.
		animation.Play();
		animation[ m_raisingAnimation.name ].time = m_raisingParameter;
		animation.Sample();
		animation.Stop();

		// Tips made without a duration never expire and always qualify.
		Tooltip currentTip = m_itemTip ?? m_customTips.FindLast( x => !x.Expires || x.Expiry >= Time.time );

		if( m_itemTip != null && m_itemTip.Expiry < Time.time )
		{
			m_itemTip = null;
		}

		// The tooltip fades out when the GUI or inventory is hidden, when there is no tip or when
		// the tab is fully down. Reaching zero alpha also discards the item tip.
		if( InventoryDisplay.Hidden || !GameGUIManager.Visible || currentTip == null || m_raisingParameter == 0.0f )
		{
			if( m_tooltipFadeOutTime <= 0.0f )
			{
				m_tooltipAlpha = 0.0f;
			}
			else
			{
				m_tooltipAlpha = Mathf.Clamp01( m_tooltipAlpha - Time.deltaTime / m_tooltipFadeOutTime );
			}

			if( m_tooltipAlpha == 0.0f ) m_itemTip = null;
		}
		else if( !m_doNewTipEffect )
		{
			if( m_tooltipFadeInTime <= 0.0f )
			{
				m_tooltipAlpha = 1.0f;
			}
			else
			{
				m_tooltipAlpha = Mathf.Clamp01( m_tooltipAlpha + Time.deltaTime / m_tooltipFadeInTime );
			}
		}
		
		Color color = m_tooltipTextDisplay.renderer.material.color;
		color.a = m_tooltipAlpha;
		m_tooltipTextDisplay.renderer.material.color = color;

		// The countdown waits out any showing tip. For example, with a 5 s tip and
		// m_stayUpDuration of 2, the tab stays up about 7 s after Show.
		if( currentTip == null )
		{
			if( m_raisingParameter >= m_raisingAnimation.length )
			{
				m_autoHideCountdown -= Time.deltaTime;
			}
		}
		else if( !m_doNewTipEffect )
		{
			m_tooltipTextDisplay.Text = currentTip.Text;
		}

		if( m_inventoryTabBackground )
		{
			if( InventoryDisplay.Hidden || !GameGUIManager.Visible )
			{
				// A null UV blanks the background sprite while the GUI or inventory is hidden.
				m_inventoryTabBackground.SetSpriteUV( null );
			}
			else
			{
				m_inventoryTabBackground.SetSpriteUV( m_inventoryTabBackgroundUV );
			}
		}
	}

	/// <summary>
	/// Holds tooltip text with an absolute expiry time. The text-only form never expires and uses
	/// float.MaxValue.
	/// </summary>
	class Tooltip
	{
		public Tooltip( string text )
		{
			Text    = text;
			Expires = false;
			Expiry  = float.MaxValue;
		}

		public Tooltip( string text, float duration )
		{
			Text = text;
			Expires = true;
			Expiry = Time.time + duration;
		}

		public string Text { get; set; }
		public bool   Expires { get; set; }
		public float  Expiry { get; set; }
	}
}
