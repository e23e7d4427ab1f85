/*
 * Grants the challenge graph hint through HintStatus with the argument true, and skipping does the
 * same at once, returning no coroutine.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class GiveDagHintAction : Action
{
	public override string ActionName
	{ get { return "Give DAG Hint"; } }
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		HintStatus.GiveChallengeGraphHint(true);
		yield break;
	}
	
	public override Coroutine Skip(ActionProcessor processor)
	{
		HintStatus.GiveChallengeGraphHint(true);
		return null;
	}	
}
