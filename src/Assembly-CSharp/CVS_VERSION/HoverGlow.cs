using UnityEngine;

/// <summary>
/// Used on interactive screen cards and png images in the game world.
/// 
/// Delay until fade reaches max at 0.125 seconds, which feels around right for me.
/// You generally wouldn't need to delay until max opacity more than maybe 0.3 seconds,
/// but that would depend entirely on the size/shape of the object, and whether or not
/// it's on screen, etc., etc.
/// </summary>
[AddComponentMenu( "GUI/Hover Glow" )]
public class HoverGlow : MonoBehaviour
{
	[SerializeField]
	protected Renderer[] m_renderer;

	protected float m_fadeParam;
	[SerializeField]
	protected float m_heatSpeed = 4.0f;
	[SerializeField]
	protected float m_coolSpeed = 2.0f;

	[SerializeField]
	protected bool m_canGlow = true;

	[SerializeField]
	protected bool[] m_fadeColour = new bool[1];

	protected Color[] m_baseColour;

	public bool CanGlow
	{
		get
		{
			return m_canGlow;
		}
		set
		{
			m_canGlow = value;
		}
	}

	protected void Start()
	{
		// Colours are cached before hiding, and renderers stay hidden until first hovered.
		// m_fadeColour must be at least as long as m_renderer.
		m_baseColour = new Color[m_renderer.Length];
		for( int i = 0; i < m_renderer.Length; i++ )
		{
			m_baseColour[i] = m_renderer[i].material.color;
			m_renderer[i].enabled = false;
		}
	}

	protected void LateUpdate()
	{
		if( m_canGlow && HybridInput.LastHovered == this.gameObject )
		{
			// The glow caps at 0.5. At heat speed 4 it peaks in 0.125 s, and at cool speed 2 it
			// fades out in 0.25 s.
			m_fadeParam = Mathf.Min( 0.5f, m_fadeParam + m_heatSpeed * Time.deltaTime );
			for( int i = 0; i < m_renderer.Length; i++ )
			{
				m_renderer[i].enabled = true;

				Color color = m_renderer[i].material.color;

				// Here the whole base colour, alpha included, is scaled. Otherwise only the
				// current alpha ramps.
				if( m_fadeColour[i] )
				{
					color = m_baseColour[i] * m_fadeParam;
				}
				else
				{
					color.a = Mathf.Min( 0.5f, color.a + m_heatSpeed * Time.deltaTime );
				}

				m_renderer[i].material.color = color;
			}
		}
		else
		{
			m_fadeParam = Mathf.Max( 0.0f, m_fadeParam - m_coolSpeed * Time.deltaTime );
			for( int i = 0; i < m_renderer.Length; i++ )
			{
				Color color = m_renderer[i].material.color;

				if( m_fadeColour[i] )
				{
					color = m_baseColour[i] * m_fadeParam;
				}
				else
				{
					color.a = Mathf.Max( 0.0f, color.a - m_coolSpeed * Time.deltaTime );
				}

				// The renderer hides only once alpha is clamped to exactly zero.
				if( color.a == 0.0f )
				{
					m_renderer[i].enabled = false;
				}

				m_renderer[i].material.color = color;
			}
		}
	}
}
