/*
 * Extends SystemGUIModule and reports the serialized m_activeModes array as its ActiveModes.
 */
using UnityEngine;

public class RatingTeaserButton : SystemGUIModule {
	[SerializeField]
	protected string[] m_activeModes;
	
	[SerializeField]
	protected ScriptableRect m_area;
	
	public override string[] ActiveModes {
		get {
			return m_activeModes;
		}
	}
	
	public override void DrawGUI() {
		
	}
}
