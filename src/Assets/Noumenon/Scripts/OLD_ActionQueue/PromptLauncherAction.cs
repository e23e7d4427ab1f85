/*
 * Asks a launcher for its ready queue and spawns it on the processor, passing that queue's
 * skippable, lockout and lock settings along with this step's Waits. If nothing is ready but the
 * step counts as consuming the lock, it saves and drops the lock instead, so the lock outcome
 * matches what validation assumed. The step consumes the lock when any queue the launcher can
 * launch requires it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("")]
public class PromptLauncherAction : Action {
	public PromptableLauncher m_launcherToPrompt;

	public PromptLauncherAction() : base() {
	}

	#region ActionQueueElement
	public override string ActionName { get { return "Prompt Launcher"; } }
	public override ProfileLockRequirement LockRequirement {
		get {
			// Checks only the launched queues' own RequiresProfileLock, not the recursive walk
			// used during validation.
			if (CanLaunchCritical()) {
				return ProfileLockRequirement.Consumes;
			}
			else {
				return ProfileLockRequirement.None;
			}
		}
	}
	public PromptableLauncher LauncherToPrompt {
		get { return m_launcherToPrompt; }
	}
	
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		ActionQueue launching = m_launcherToPrompt.ReadyActionQueue;
		if (launching != null) {
			processor.Spawn(launching.name, launching.GetActionFeed(), launching.m_skippable, launching.m_lockout,
				launching.RequiresProfileLock, Waits);
		}
		else if (ConsumesProfileLock) {
			processor.SaveAndDropProfileLock();
		}
		yield break;
	}
	#endregion ActionQueueElement
	
	#region Action
	/// <summary>
	/// Skipping runs the same spawn logic at once, so a launched queue is not lost to a skip.
	/// </summary>
	public override Coroutine Skip(ActionProcessor processor) {
		return StartAction(processor);
	}
	#endregion Action

	#region SemanticChecking
	/// <summary>
	/// A launcher that can reach a lock-needing queue counts as consuming the lock, and is flagged
	/// if an earlier step already consumed it.
	/// </summary>
	public override ProfileLockRequirement CheckProfileLockRequirement(ProfileLockRequirement incoming,
		HashSet<ActionQueue> visited) {
		ErrorDetected = false;
		ErrorText = string.Empty;
		if (RecursiveRequiresProfileLock(incoming, visited)) {
			if (incoming == ProfileLockRequirement.Consumes) {
				ErrorDetected = true;
				ErrorText = "Cannot perform action \"" + ActionName + "\", criticality is removed by a prior action\n";
			}
			return ProfileLockRequirement.Consumes;
		}
		else {
			return ProfileLockRequirement.None;
		}
	}
	
	protected bool RecursiveRequiresProfileLock(ProfileLockRequirement incoming, HashSet<ActionQueue> visited) {
		if (LauncherToPrompt == null) {
			return false;
		}
		// A copy, so queues recorded during this walk stay out of the caller's visited set; the
		// copy is passed to each launched queue's check.
		HashSet<ActionQueue> newVisited = new HashSet<ActionQueue>(visited);
		// Returns at the first launched queue that needs the lock; a launcher with no queues gives
		// false.
		foreach (ActionQueue launched in LauncherToPrompt.LaunchesQueues()) {
			if (launched.RecursiveRequiresProfileLock(incoming, newVisited)) {
				return true;
			}
		}
		return false;
	}
	
	protected bool CanLaunchCritical() {
		if (LauncherToPrompt == null) {
			return false;
		}
		foreach (ActionQueue launched in LauncherToPrompt.LaunchesQueues()) {
			if (launched.RequiresProfileLock) {
				return true;
			}
		}
		return false;
	}
	#endregion SemanticChecking
}
