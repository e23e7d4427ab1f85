/*
 * Sets the referenced Lightning's automatic flashing from m_autoFlash and, if m_flashImmediate is
 * set, triggers one flash at once; Skip applies the same settings without a coroutine.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class LightningControlAction : Action
{
	public override string ActionName
	{ get { return "Control Lightning"; } }
	
	public Lightning m_lightning;
	public bool m_flashImmediate;
	public bool m_autoFlash;
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		m_lightning.m_autoFlash = m_autoFlash;
		if(m_flashImmediate)
		{
			m_lightning.Flash();
		}
		yield break;
	}
	
	public override Coroutine Skip(ActionProcessor processor)
	{
		m_lightning.m_autoFlash = m_autoFlash;
		if(m_flashImmediate)
		{
			m_lightning.Flash();
		}
		return null;
	}	
}
