/*
 * Finds an ActionQueue by its GameObject path at run time and spawns it on the processor. The
 * spawn always uses lockout and profile-lock flags of true, whatever the queue's own settings. It
 * always reports that it consumes the profile lock.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class LaunchActionByPathAction : Action
{
	public override string ActionName
	{ get { return "Launch AQ By Path"; } }
	
	public string m_actionQueuePath = string.Empty;
	
	public override ProfileLockRequirement LockRequirement
	{
		get
		{ return ProfileLockRequirement.Consumes; }
	}
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		// GameObject.Find does the lookup by name or hierarchy path when the action runs, so a
		// queue that is renamed or inactive at that moment is not found.
		GameObject aqObject = GameObject.Find(m_actionQueuePath);
		ActionQueue aq = aqObject != null ? aqObject.GetComponent<ActionQueue>() : null;
		if(aq != null)
		{
			processor.Spawn(aq.name, aq.GetActionFeed(), aq.m_skippable, true, true, Waits);
		}
		else
		{
			// A missing queue is only logged; the action still finishes normally and the queue
			// continues.
			Debug.LogError("No AQ found at \"" + m_actionQueuePath + "\"");
		}
		yield break;
	}

	public override Coroutine Skip(ActionProcessor processor)
	{ return StartAction(processor); }
}
