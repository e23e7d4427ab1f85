/*
 * Finishes at once, so the Comment text only annotates a queue and changes no state.
 */
using UnityEngine;
using System.Collections;

// Do nothing, very important
public class CommentAction : Action
{
	public override string ActionName
	{ get { return "Comment"; } }
	
	public string Comment = string.Empty;
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		yield break;
	}
}
