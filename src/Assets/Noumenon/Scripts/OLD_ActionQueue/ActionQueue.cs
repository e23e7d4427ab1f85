/*
 * A Unity component holding an ordered array of queue elements and the flags for how they run.
 * StartActionQueue passes these elements as an ActionFeed to ActionProcessor.Run, along with the
 * skippable and lockout flags and, when required, a profile lock. RecursiveRequiresProfileLock
 * checks the elements and shares a visited set across nested queues.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Game Building/Action Queue")]
public class ActionQueue : MonoBehaviour {
	public bool RequiresProfileLock { get { return m_requiresProfileLock; } }
	
	#region Single-Use
	public Coroutine StartActionQueue()  {
		return ActionProcessor.Run(name, GetActionFeed(), m_skippable, m_lockout, RequiresProfileLock ? ProfileLock.Get() : null);
	}
	public ActionFeed GetActionFeed() {
		return new ActionFeed(m_actions);
	}
	#endregion Single-Use
	
	#region Constructor
	/// <summary>
	/// Unity calls Reset when the component is added or reset, so the array starts empty and not
	/// null.
	/// </summary>
	protected void Reset() {
		m_actions = new Action[0];
	}
	#endregion Constructor

	public ActionQueueElement[] m_actions;
	public bool m_lockout;
	public bool m_skippable;
	public bool m_requiresProfileLock;
	public string m_error = string.Empty;
	public bool RecursiveRequiresProfileLock(ProfileLockRequirement incoming, HashSet<ActionQueue> visited) {
		// A queue already visited answers false, so cycles between queues end instead of recursing
		// forever.
		if (visited.Contains(this)) {
			return false;
		}
		visited.Add(this);
		ProfileLockRequirement maxRequirement = incoming;
		foreach (ActionQueueElement queueElement in m_actions) {
			ProfileLockRequirement elementRequirement = queueElement.CheckProfileLockRequirement(maxRequirement, visited);
			if (elementRequirement > maxRequirement) {
				maxRequirement = elementRequirement;
			}
			// Returns true at the first element needing any lock; later elements go unchecked.
			if (elementRequirement > ProfileLockRequirement.None) {
				return true;
			}
		}
		return false;
	}
}
