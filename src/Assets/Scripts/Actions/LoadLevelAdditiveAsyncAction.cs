/*
 * Adds a scene additively and holds the processor until loading is done; both Waits and
 * AlwaysWaits are forced true. The load operation is kept in a field, so Skip can tell whether a
 * load has begun.
 */
using UnityEngine;
using System.Collections;

public class LoadLevelAdditiveAsyncAction : Action
{
	public string m_levelName = string.Empty;
	protected AsyncOperation load;
	
	public override string ActionName
	{ get { return "Load Level Additive Async"; } }
	public override bool Waits
	{ get { return true; } }
	public override bool AlwaysWaits
	{ get { return true; } }
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		load = Application.LoadLevelAdditiveAsync(m_levelName);
		while(!load.isDone)
		{ yield return 0; }
	}
	
	public override Coroutine Skip(ActionProcessor processor)
	{
		// If the action never started, skipping runs the whole load; otherwise it just waits on
		// the load already in progress. Either way a coroutine is returned for the caller to wait
		// on.
		if(load == null)
		{
			return StartCoroutine(_StartAction(processor));
		}
		return StartCoroutine(WaitForLoad());
	}
	
	protected IEnumerator WaitForLoad()
	{
		while(!load.isDone)
		{ yield return 0; }
	}
}
