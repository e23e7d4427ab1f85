/*
 * Does nothing when played, but when reached during a skip it tells the processor to stop
 * skipping, so the steps after it play normally.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class BreakSkipAction : Action {
	#region Action
	public override string ActionName { get { return "Break Skip"; } }
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		yield break;
	}
	public override Coroutine Skip(ActionProcessor processor) {
		processor.StopSkipping();
		return null;
	}
	#endregion Action
}
