/*
 * Opens the book and shows its most recent journal entry, doing the same when skipped so the book
 * ends up open either way.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class OpenBookAction : Action
{
	public override string ActionName
	{ get { return "Open Book"; } }
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		Book.Open = true;
		Book.ShowMostRecentJournalEntry();
		yield break;
	}
	
	public override Coroutine Skip(ActionProcessor processor)
	{
		Book.Open = true;
		Book.ShowMostRecentJournalEntry();
		return null;
	}	
}
