/*
 * Base for queue steps that run as Unity coroutines: StartAction starts the coroutine built by
 * _StartAction, and the skip hooks either end a running step early through the shared m_skipping
 * flag or apply its end state without waiting. CheckProfileLockRequirement classifies the step
 * from LockRequirement and flags an error when an earlier step has already consumed the lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region Actions
[AddComponentMenu("")]
public abstract class Action : ActionQueueElement {
	/// <summary>
	/// Default for Waits; subclasses such as the sound and popup actions clear it in their
	/// constructors.
	/// </summary>
	public bool m_wait = true;
	/// <summary>
	/// Set by SkipWhilePlaying; subclass wait loops poll it to end early and reset it to false on
	/// exit, so the next play is not cut short.
	/// </summary>
	protected bool m_skipping = false;
	
	#region ActionQueueElement
	public override string ActionName { get { return "Abstract Action"; } }
	public virtual bool Waits { get { return m_wait; } }
	public virtual bool AlwaysWaits { get { return false; } }
	public override ActionQueueElement[] Children { get { return new ActionQueueElement[0]; } }
	#endregion ActionQueueElement
	
	#region Action
	public virtual Coroutine StartAction(ActionProcessor processor) {
		return StartCoroutine(_StartAction(processor));
	}
	protected virtual IEnumerator _StartAction(ActionProcessor processor) {
		Debug.LogWarning("Action does not override StartAction");
		yield break;
	}
	
	public virtual void SkipPostPlay(ActionProcessor processor) {
		// no behavior by default
	}
	public virtual void SkipWhilePlaying(ActionProcessor processor) {
		m_skipping = true;
	}
	/// <summary>
	/// A step that needs the profile lock is not dropped when skipped: without an override it plays
	/// in full, with m_skipping preset so its wait loops end at once. Any other step returns null
	/// and does nothing.
	/// </summary>
	public virtual Coroutine Skip(ActionProcessor processor) {
		if (RequiresProfileLock) {
			Debug.LogError("Critical Action does not override Skip()! Playing action normally", this);
			m_skipping = true;
			return StartAction(processor);
		}
		return null;
	}
	#endregion Action
	
	/// <summary>
	/// Example: a Save step placed after a Move to Node step receives Consumes and is flagged. The
	/// error fields are reset first so text from an earlier check does not linger.
	/// </summary>
	public override ProfileLockRequirement CheckProfileLockRequirement(ProfileLockRequirement incoming, HashSet<ActionQueue> visited) {
		ErrorDetected = false;
		ErrorText = string.Empty;
		if (ConsumesProfileLock) {
			if (incoming == ProfileLockRequirement.Consumes) {
				ErrorDetected = true;
				ErrorText = "Cannot perform action \"" + ActionName + "\", lock is removed by a prior action\n";
			}
			return ProfileLockRequirement.Consumes;
		}
		else if (RequiresProfileLock) {
			if (incoming == ProfileLockRequirement.Consumes) {
				ErrorDetected = true;
				ErrorText = "Cannot perform action \"" + ActionName + "\", lock is removed by a prior action\n";
			}
			return ProfileLockRequirement.Requires;
		}
		else {
			return ProfileLockRequirement.None;
		}
	}
}
#endregion Actions
