/*
 * Moves to m_nodeName through a white fade, a black fade or no fade, in that order of priority,
 * and waits out the fade unless skipped. Skipping instead starts a transition to m_altNodeName
 * using the same fade choice. It declares that it consumes the profile lock.
 */
using UnityEngine;
using System.Collections;
using System;

public class MoveToNodeAltSkipAction : Action
{
	public override string ActionName
	{ get { return "Move to Node Altskip"; } }
	public override ProfileLockRequirement LockRequirement
	{ get { return ProfileLockRequirement.Consumes; } }
	
	public bool m_whiteOut = false;
	public bool m_noFade = false;
	public string m_nodeName = string.Empty;
	public string m_altNodeName = string.Empty;
	public bool m_useStandardSFX;
	public TransitionType m_soundSet;
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		if(m_useStandardSFX)
		{
			TransitionSounds.Play(m_soundSet);
		}
		float fadeTime;
		// m_whiteOut wins over m_noFade when both are set.
		if(m_whiteOut)
		{
			fadeTime = SceneLoader.LoadSceneThroughWhite(m_nodeName);
		}
		else if(m_noFade)
		{
			fadeTime = 0;
			Node.LoadNode(m_nodeName);
		}
		else
		{
			fadeTime = SceneLoader.LoadSceneThroughBlack(m_nodeName);
		}
		float endTime = Time.time + fadeTime;
		// Ends when the fade time returned by the loader has passed, or as soon as a skip is
		// flagged. With no fade, fadeTime is 0 and the loop exits without yielding.
		while(Time.time < endTime && m_skipping == false)
		{
			yield return 1;
		}
		// Cleared so the flag does not carry into a later run of this action.
		m_skipping = false;
		yield break;
	}
	
	public override Coroutine Skip(ActionProcessor processor)
	{
		// The skip goes to the alternate node, not m_nodeName, and does not wait for the fade.
		if(m_whiteOut)
		{
			SceneLoader.LoadSceneThroughWhite(m_altNodeName);
		}
		else if(m_noFade)
		{
			Node.LoadNode(m_altNodeName);
		}
		else
		{
			SceneLoader.LoadSceneThroughBlack(m_altNodeName);
		}
		return null;
	}
}
