/*
 * Closes the current zoomup, if there is one. Playing yields on the close until it finishes;
 * skipping calls Close without waiting on it.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class CloseZoomupAction : Action {
	#region Action
	public override string ActionName { get { return "Close Zoomup"; } }
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		if (Zoomup.Current != null) {
			yield return Zoomup.Current.Close();
		}
	}
	public override Coroutine Skip(ActionProcessor processor) {
		if (Zoomup.Current != null) {
			Zoomup.Current.Close();
		}
		return null;
	}
	#endregion Action
}
