/*
 * Triggers a rating opportunity through BFGLib, both when played and when skipped, so skipping
 * still offers the prompt.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class RatingPromptAction : Action {
    public RatingPromptAction() : base() {
    }

	public override string ActionName { get { return "Rating Opportunity"; } }
    protected override IEnumerator _StartAction(ActionProcessor processor) {
        BFGLib.RatingOpportunity();
        yield break;
    }
    public override Coroutine Skip(ActionProcessor processor) {
        BFGLib.RatingOpportunity();
        return null;
    }
}
