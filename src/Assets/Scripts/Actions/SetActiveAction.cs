/*
 * Activates or deactivates m_target according to m_active, whose value also picks the displayed
 * action name.
 */
using UnityEngine;
using System.Collections;

public class SetActiveAction : Action
{
	public GameObject m_target;
	public bool m_active;
	
	public override string ActionName
	{ get {
		return m_active ? "Set Active" : "Set Inactive";
	} }
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		m_target.SetActive(m_active);
		yield break;
	}
}
