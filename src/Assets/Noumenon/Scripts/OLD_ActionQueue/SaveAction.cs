/*
 * Saves and drops the processor's profile lock. It counts as consuming the lock, so validation
 * flags any later step that needs it. Skipping saves too, because the base Skip plays lock-needing
 * steps in full.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class SaveAction : Action { // consumes profile lock
	
	#region ActionQueueElement
	public override string ActionName { get { return "Save"; } }
	public override ProfileLockRequirement LockRequirement { get { return ProfileLockRequirement.Consumes; } }
	#endregion ActionQueueElement
	
	#region Action
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		processor.SaveAndDropProfileLock();
		yield break;
	}
	#endregion Action
}
