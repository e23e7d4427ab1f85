/*
 * A GUI module whose active modes are set in the inspector through m_activeModes rather than being
 * fixed in code.
 */
using UnityEngine;

public class NewsletterButton : SystemGUIModule
{
	[SerializeField]
	protected string[] m_activeModes;
	[SerializeField]
	protected ScriptableRect m_area;
	
	protected bool m_waitingForNewsletter;
	
	public override string[] ActiveModes
	{
		get
		{
			return m_activeModes;
		}
	}

	public override void DrawGUI()
	{

	}
}
