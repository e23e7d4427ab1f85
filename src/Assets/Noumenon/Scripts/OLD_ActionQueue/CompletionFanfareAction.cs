/*
 * Plays the completion fanfare by yielding what CompletionFanfare.Go returns, so the action ends
 * when that yield completes.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("")]
public class CompletionFanfareAction : Action {
	public CompletionFanfareAction() : base() {
	}

	public override string ActionName { get { return "Completion Fanfare"; } }
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		yield return CompletionFanfare.Go();
	}
}
