/*
 * Deselects the current inventory item and clears the flag that keeps it selected; skipping runs
 * the same action through StartAction.
 */
using UnityEngine;
using System.Collections;

public class ClearCurrentItemAction : Action
{
	public override string ActionName
	{ get { return "Clear Current Item"; } }
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		InventoryDisplay.CurrentlySelectedItem = null;
		InventoryDisplay.KeepCurrentItemSelected = false;
		
		yield break;
	}
	
	public override Coroutine Skip(ActionProcessor processor)
	{ return StartAction(processor); }
}
