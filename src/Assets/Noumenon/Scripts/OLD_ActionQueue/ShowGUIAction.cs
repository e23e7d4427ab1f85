/*
 * Shows or hides the game GUI, setting visibility and interactivity together from m_showGUI;
 * skipping applies the same settings at once.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class ShowGUIAction : Action {
	public bool m_showGUI = false;
	
	#region ActionQueueElement
	public override string ActionName { get { return m_showGUI ? "Show GUI" : "Hide GUI"; } }
	#endregion ActionQueueElement
	
	#region Action
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		GameGUIManager.Visible = m_showGUI;
        GameGUIManager.Interactive = m_showGUI;
		yield break;
	}
	public override Coroutine Skip(ActionProcessor processor) {
		GameGUIManager.Visible = m_showGUI;
        GameGUIManager.Interactive = m_showGUI;
		return null;
	}
	#endregion Action
}
