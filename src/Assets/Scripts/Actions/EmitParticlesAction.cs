/*
 * Either fires a single burst from Emitter or switches its continuous emission to TurnOn. Then it
 * waits one frame; nothing happens if Emitter is null.
 */
using UnityEngine;
using System.Collections;

public class EmitParticlesAction : Action
{
	public override string ActionName
	{ get { return "Emit Particles"; } }
	
	public ParticleEmitter Emitter;
	public bool OneShot = false;
	public bool TurnOn = true;
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		if(Emitter != null)
		{
			if(OneShot)
				Emitter.Emit();
			else
				Emitter.emit = TurnOn;
		}
		yield return 1;
	}
	
	public override Coroutine Skip(ActionProcessor processor)
	{ return null; }
}
