/*
 * Spawns a comet swarm at Origin, aims it at the slot given by SlotsFilledVar, and keeps the
 * action running until the swarm stops. While the action is being skipped the swarm is cancelled
 * each frame. Skip itself does nothing and returns null.
 */
using UnityEngine;
using System.Collections;

public class AmuletFillEffectAction : Action
{
	public override string ActionName
	{ get { return "Amulet Fill Effect"; } }
	
	public Transform Origin;
	public CometSwarm CometSwarmPrefab;
	public Transform[] SlotLocations = new Transform[0];
	public StateInt SlotsFilledVar;
	
	private CometSwarm m_CCometSwarm;
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		m_CCometSwarm = Instantiate(CometSwarmPrefab, Origin.position, Origin.rotation) as CometSwarm;
		// The index is checked against both ends of SlotLocations, so with 3 slots the values 0 to
		// 2 pick a target. Null, negative or larger values leave the swarm's Target unset.
		if(SlotsFilledVar != null && SlotsFilledVar.Value >= 0 && SlotsFilledVar.Value < SlotLocations.Length)
			m_CCometSwarm.Target = SlotLocations[SlotsFilledVar.Value].position;
		while(m_CCometSwarm.Running)
		{
			if(m_skipping)
				m_CCometSwarm.Cancel();
			yield return 1;
		}
	}
	
	public override Coroutine Skip(ActionProcessor processor)
	{ return null; }
}
