using System.Collections.Generic;
using UnityEngine;

// Launches, when prompted, the queue of its MetaState's current state (one LaunchInfo per state, as ClickLauncher keeps).
[AddComponentMenu("Game Building/Promptable Launcher")]
public class PromptableLauncher : MonoBehaviour, IMetaStateControlled
{
	public LaunchInfo[] m_queues = new LaunchInfo[0];

	protected MetaState m_controller;
	public MetaState Controller
	{
		get
		{
			if (!m_controller)
			{
				m_controller = MetaState.FindController(transform);
			}
			return m_controller;
		}
		set { m_controller = value; }
	}

	public void OnMetaStateChange()
	{
	}

	public void SyncToMetaState()
	{
		if (Controller != null)
		{
			Controller.StandardSync(this, ref m_queues);
		}
	}

	// The current state's queue; null when that state has none.
	public ActionQueue ReadyActionQueue
	{
		get
		{
			int state = Controller.State;
			return state < m_queues.Length && m_queues[state] != null ? m_queues[state].actionQueue : null;
		}
	}

	public IEnumerable<ActionQueue> LaunchesQueues()
	{
		foreach (LaunchInfo info in m_queues)
		{
			if (info != null && info.actionQueue != null)
			{
				yield return info.actionQueue;
			}
		}
	}

	// Runs the ready queue; the coroutine ends when the queue is done.
	public Coroutine Prompt()
	{
		ActionQueue queue = ReadyActionQueue;
		return queue != null ? queue.StartActionQueue() : null;
	}
}
