/*
 * Holds the current hint text as static state and sends it to InventoryTab as a timed custom tip.
 * Setting a different text arms a one-shot fanfare that the next Show plays and then clears. Show
 * needs an instance registered by Awake and a non-null hint.
 */
using UnityEngine;


[AddComponentMenu("GUI/Hint Display")]
public class HintDisplay : MonoBehaviour 
{
	public static HintDisplay m_instance;


	[SerializeField]
	protected float m_hintShowTime = 5.0f;

	private static string m_currentHint;
	public static string CurrentHint 
	{
		get{ return m_currentHint; }
		set
		{ 
			if( m_currentHint != value ) 
			{
				m_showFanfare = true;
			}

			m_currentHint = value;
		}
	}

	private static bool m_showFanfare;

	public static void Show()
	{
		if( m_instance == null )
		{
			Debug.LogError( "No instance of HintDisplay!" );
			return;
		}

		if( CurrentHint == null )
		{
			Debug.LogError( "Can't show null hint!" );
			return;
		}

		InventoryTab.ShowCustomTip( CurrentHint, m_instance.m_hintShowTime );

		if( m_showFanfare )
		{
			InventoryTab.PlayNewTipAnimation();
			m_showFanfare = false;
		}
	}

	protected void Awake()
	{
		m_instance = this;
	}
}
