/*
 * Runs an ActionFeed as a coroutine on a GameObject created for that run. For each action it plays
 * either the action or its skip path and records it. After the feed ends it rewinds the recorded
 * rewindable actions in reverse, saves any profile lock it still holds and destroys itself. A
 * processor can spawn children, and a parent that waits pauses after its current action until the
 * child's Cleanup calls back with its skip state. Lockout and skip registration made in Run are
 * undone in Cleanup, or in OnDestroy if the object dies first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("")]
public class ActionProcessor : MonoBehaviour, ISkippable {	
	/// <summary>
	/// Returns the coroutine so a caller can yield until the feed is done.
	/// </summary>
	public static Coroutine Run(string name, ActionFeed feed, bool skippable, bool lockout, ProfileLock profileLock) {
		ActionProcessor proc = GetNewProcessor(name);
		proc.m_actionFeed = feed;
		proc.m_profileLock = profileLock;
		proc.m_skippable = skippable;
		proc.m_lockout = lockout;
		return proc.Run();
	}
	
	protected static ActionProcessor GetNewProcessor(string name) {
		GameObject go = new GameObject(name + " Processor", typeof(ActionProcessor));
		return go.GetComponent<ActionProcessor>();
	}
	
	public void Spawn(string name, ActionFeed feed, bool skippable, bool lockout, bool takeProfileLock, bool waitForChild) {
		ActionProcessor proc = GetNewProcessor(name);
		proc.m_actionFeed = feed;
		// A single flag tracks one waited-on child; _Run polls it after each action.
		if(waitForChild) {
			if(m_waitingForChild) {
				Debug.LogError(name + " is already waiting for a child processor!");
			}
			m_waitingForChild = true;
			proc.m_parent = this;
		}
		// The lock moves to the child, so any later action here that needs one will stop this
		// processor.
		if(takeProfileLock) {
			proc.m_profileLock = m_profileLock;
			m_profileLock = null;
		}
		proc.m_skippable = skippable;
		proc.m_lockout = lockout;
		proc.m_skipping = m_skipping;
		proc.Run();		
	}
	
	/// <summary>
	/// Already-played actions get SkipPostPlay and the running one gets SkipWhilePlaying; the
	/// remaining actions take the Skip path in _Run.
	/// </summary>
	public void Skip() {
		m_skipping = true;
		foreach(Action a in m_history) {
			a.SkipPostPlay(this);
		}
		m_actionFeed.Current.SkipWhilePlaying(this);
	}
	
	public void StopSkipping() {
		m_skipping = false;
	}
	
	public void SaveAndDropProfileLock() {
		ProfileManager.CurrentProfile.Save(m_profileLock);
		if(m_profileLock != null) {
			m_profileLock.Clear();
			m_profileLock = null;
		}
	}
	
	public ProfileLock TransferProfileLock() {
		ProfileLock lck = m_profileLock;
		m_profileLock = null;
		return lck;
	}
	
	/// <summary>
	/// Frees the wait loop in _Run and adopts the child's skip state, so a skip begun in the child
	/// continues here.
	/// </summary>
	protected void OnChildFinished(ActionProcessor child) {
		m_waitingForChild = false;
		m_skipping = child.m_skipping;
	}
	
	protected Coroutine Run() {
		if(m_lockout) {
			SkippableLockout.Add();
		}
		if(m_skippable) {
			SkipManager.AddSkippable(this);
		}
		return StartCoroutine(_Run());
	}
	
	protected IEnumerator _Run() {
		while(m_actionFeed.MoveNext()) {
			// A missing or invalid lock ends the loop, but Cleanup still runs.
			if(m_actionFeed.Current.LockRequirement > 0) {
				if(m_profileLock == null || !m_profileLock.Valid) {
					Debug.LogError(name + " cannot run " + m_actionFeed.Current.GetType() + " without a profile lock. Processor terminating.");
					break;
				}
			}			
			
			if(m_skipping) {
				Coroutine skip = m_actionFeed.Current.Skip(this);
				if(skip != null) {
					yield return skip;
				}
			} else {
				Coroutine mainAction = m_actionFeed.Current.StartAction(this);
				// Only actions marked Waits hold the loop; the others keep running alongside later
				// ones.
				if(m_actionFeed.Current.Waits && mainAction != null) {
					yield return mainAction;
				}
			}
			m_history.Add(m_actionFeed.Current);
			
			if(m_actionFeed.Current.ConsumesProfileLock &&
				m_profileLock != null) {
				m_profileLock.Clear();
				m_profileLock = null;
			}
			
			while(m_waitingForChild) {
				yield return 0;
			}
		}
		
		Cleanup();
	}
	
	protected void Cleanup() {
		if(m_lockout) {
			SkippableLockout.Subtract();
			m_lockout = false;
		}
		if(m_skippable) {
			SkipManager.RemoveSkippable(this);
			m_skippable = false;
		}
		// Rewinds in reverse play order and tells each action whether the run ended while
		// skipping.
		for(int i = m_history.Count - 1; i >= 0; --i) {
			IRewindableAction rewindable = m_history[i] as IRewindableAction;
			if(rewindable != null) {
				rewindable.Rewind(m_skipping);
			}
		}
		if(m_profileLock != null) {
			Debug.Log(name + " finished, saving profile.");
			ProfileManager.CurrentProfile.Save(m_profileLock);
			m_profileLock.Clear();
			m_profileLock = null;
		}
		if(m_parent != null) {
			m_parent.OnChildFinished(this);
		}
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Undoes whatever Cleanup has not, for an object destroyed before _Run finishes.
	/// </summary>
	protected void OnDestroy() {
		if(m_profileLock != null) {
			Debug.LogWarning(name + " died with profile lock! Possible unfinished business!");
			m_profileLock.Clear();
		}
		if(m_lockout) {
			Debug.Log(name + " died without removing lockout. Cleaning up...");
			SkippableLockout.Subtract();
		}
		if(m_skippable) {
			Debug.LogWarning(name + " died without deregistering with SkipManager. Cleaning up...");
			SkipManager.RemoveSkippable(this);
		}
	}
	
	protected ProfileLock m_profileLock;
	
	protected bool m_skippable = false;
	protected bool m_skipping = false;
	protected bool m_lockout = false;
	protected bool m_waitingForChild = false;
	protected ActionFeed m_actionFeed;
	protected ActionProcessor m_parent;
	
	protected List<Action> m_history = new List<Action>();
}
