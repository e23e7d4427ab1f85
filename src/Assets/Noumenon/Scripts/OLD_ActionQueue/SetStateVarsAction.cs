/*
 * Applies a list of state variable setters in one batch and can crossfade appearances over
 * m_crossfadeTime, waiting for it. Skipping runs the same code with the skip flag preset, so the
 * values are still set but with no crossfade and no wait.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class SetStateVarsAction : Action {
	public float m_crossfadeTime;
	public StateVariableSetter[] m_sets;
	
	#region ActionQueueElement
	public override string ActionName { get { return "Set State Vars"; } }
	public override ProfileLockRequirement LockRequirement { get { return ProfileLockRequirement.Requires; } }
	#endregion ActionQueueElement
	
	#region MonoBehaviour
	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, which leaves an empty
	/// setter list.
	/// </summary>
	protected void Reset() {
		m_sets = new StateVariableSetter[0];
		m_crossfadeTime = 0;
	}
	#endregion MonoBehaviour
	
	#region Action
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		StateManager.StartBatching();
		
		for (int s = 0; s < m_sets.Length; ++s) {
			m_sets[s].Go();
		}
		
		if (!m_skipping) {
			Appearance.CrossfadeTime = m_crossfadeTime;
		}
		StateManager.EndBatching();
		
		float endTime = Time.time + m_crossfadeTime;
		while (Time.time < endTime && !m_skipping) {
			yield return 1;
		}

		// Cleared afterward so later appearance changes are not crossfaded.
		Appearance.CrossfadeTime = 0;
		m_skipping = false;
	}
	public override Coroutine Skip(ActionProcessor processor) {
		m_skipping = true;
		return StartAction(processor);
	}
	#endregion Action
}
