/*
 * Base asset for options; ReEvaluate runs the setter OptionManager returns for it, if any.
 */
using UnityEngine;

public abstract class Option : ScriptableObject
{
	public void ReEvaluate()
	{
		OptionSetter producer = OptionManager.GetPrioritySetter(this);

		if (producer != null)
		{
			producer.Go();
		}
	}
}
