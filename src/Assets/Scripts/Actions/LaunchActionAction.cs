/*
 * Starts another ActionQueue as a child of the current ActionProcessor. It reports whether that
 * launch consumes the profile lock, both for its own LockRequirement and for the editor-style
 * check in CheckProfileLockRequirement. CanLaunchCritical covers the direct case: it is true only
 * when a target exists whose RequiresProfileLock is set. RecursiveRequiresProfileLock asks the
 * target queue to walk its own actions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("")]
public class LaunchActionAction : Action
{
	public override string ActionName
	{ get { return "Launch Action"; } }
	
	public ActionQueue m_actionQueueToLaunch;
	
	public override ProfileLockRequirement LockRequirement
	{
		get
		{ return CanLaunchCritical() ? ProfileLockRequirement.Consumes : ProfileLockRequirement.None; }
	}
	
	public ActionQueue ActionQueueToLaunch
	{ get { return m_actionQueueToLaunch; } }
	
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		ActionQueue launching = ActionQueueToLaunch;
		if(launching != null)
		{
			// The child queue keeps its own name, skippable, lockout and lock settings; this
			// action's Waits decides whether the parent waits on it.
			processor.Spawn(launching.name, launching.GetActionFeed(), launching.m_skippable, launching.m_lockout, launching.RequiresProfileLock, Waits);
		}
		else if(ConsumesProfileLock)
		{
			// With no queue to hand the lock to, a consuming action still saves and releases the
			// lock itself.
			processor.SaveAndDropProfileLock();
		}
		yield break;
	}
	
	public override Coroutine Skip(ActionProcessor processor)
	{ return StartAction(processor); }
	
	public override ProfileLockRequirement CheckProfileLockRequirement(ProfileLockRequirement incoming, HashSet<ActionQueue> visited)
	{
		// Error state is reset on every check, so an error from an earlier run disappears once the
		// chain is fixed.
		ErrorDetected = false;
		ErrorText = string.Empty;
		// Recursive call to other action queues; store that requirement
		if(RecursiveRequiresProfileLock(incoming, visited))
		{
			// An incoming Consumes means an earlier action already gave the lock away. A second
			// consumer in the chain is flagged, though Consumes is still returned.
			if(incoming == ProfileLockRequirement.Consumes)
			{
				ErrorDetected = true;
				ErrorText = "Cannot perform action \"" + ActionName + "\", criticality is removed by a prior action\n";
			}
			return ProfileLockRequirement.Consumes;
		}
		return ProfileLockRequirement.None;
	}
	
	protected bool RecursiveRequiresProfileLock(ProfileLockRequirement incoming, HashSet<ActionQueue> visited)
	{
		if(ActionQueueToLaunch == null)
		{
			return false;
		}
		
		// To allow multiple hits on the same action queue
		HashSet<ActionQueue> visitedCloned = new HashSet<ActionQueue>(visited);
		// If beyond this point it always returns true, then the requirement is automatically propogated
		if(ActionQueueToLaunch.RecursiveRequiresProfileLock(incoming, visitedCloned))
		{
			return true;
		}
		
		return false;
	}
	
	protected bool CanLaunchCritical()
	{
		if(ActionQueueToLaunch == null)
		{
			return false;
		}
		if(ActionQueueToLaunch.RequiresProfileLock)
		{
			return true;
		}
		return false;
	}
}
