using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Game Building/Promptable Launcher")]
public class PromptableLauncher : MonoBehaviour
{
	public ActionQueue m_actionQueue;

	public ActionQueue ReadyActionQueue
	{
		get { return m_actionQueue; }
	}

	public IEnumerable<ActionQueue> LaunchesQueues()
	{
		if (m_actionQueue != null)
		{
			yield return m_actionQueue;
		}
	}

	// Runs the ready queue; the coroutine ends when the queue is done.
	public Coroutine Prompt()
	{
		ActionQueue queue = ReadyActionQueue;
		return queue != null ? queue.StartActionQueue() : null;
	}
}
