/*
 * Opens a zoomup and, when played, waits for its zoom time unless skipped midway.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("")]
public class OpenZoomupAction : Action {
	public Zoomup m_zoomup;

	#region ActionQueueElement
	public override string ActionName { get { return "Open Zoomup"; } }
	#endregion ActionQueueElement
	
	#region Action
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		m_zoomup.Open();
		float endTime = Time.time + m_zoomup.m_zoomTime;
		while (Time.time < endTime && !m_skipping) {
			yield return 1;
		}
		m_skipping = false;
		yield break;
	}
	public override Coroutine Skip(ActionProcessor processor) {
		// Skipping opens the zoomup instantly by setting m_zoomTime to zero for this one Open
		// call. The configured value is then restored so later plays still animate.
		float original = m_zoomup.m_zoomTime;
		m_zoomup.m_zoomTime = 0f;
		m_zoomup.Open();
		m_zoomup.m_zoomTime = original;
		return null;
	}
	#endregion Action
}
