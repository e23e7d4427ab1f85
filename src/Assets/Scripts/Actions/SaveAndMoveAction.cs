/*
 * Saves the current profile with the processor's profile lock and clears it, then moves to
 * m_nodeName through a white, black or no fade. The action waits out the fade unless skipped. Skip
 * does the same save and transition without waiting. It declares that it consumes the profile
 * lock.
 */
using UnityEngine;
using System.Collections;

public class SaveAndMoveAction : Action
{
	public override string ActionName
	{ get { return "Save and Move to Node"; } }
	public override ProfileLockRequirement LockRequirement
	{ get { return ProfileLockRequirement.Consumes; } }
	
	public bool m_whiteOut = false;
	public bool m_noFade = false;
	public string m_nodeName = string.Empty;
	public bool m_useStandardSFX;
	public TransitionType m_soundSet;
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		Debug.Log("Saving before movement");
		// TransferProfileLock takes the lock from the processor, so the save has to happen here,
		// before the lock is cleared. Later actions in this queue run without it.
		ProfileLock profLock = processor.TransferProfileLock();
		ProfileManager.CurrentProfile.Save(profLock);
		profLock.Clear();
		if(m_useStandardSFX)
		{
			TransitionSounds.Play(m_soundSet);
		}
		float fadeTime;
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
		// Stops waiting when the fade time has passed or a skip is flagged; a no-fade move returns
		// 0 and does not wait.
		while(Time.time < endTime && m_skipping == false)
		{
			yield return 1;
		}
		m_skipping = false;
		yield break;
	}
	
	public override Coroutine Skip(ActionProcessor processor)
	{
		Debug.Log("Saving before movement");
		// Skipping must still save, since the node change discards the current scene either way.
		ProfileLock profLock = processor.TransferProfileLock();
		ProfileManager.CurrentProfile.Save(profLock);
		profLock.Clear();
		if(m_whiteOut)
		{
			SceneLoader.LoadSceneThroughWhite(m_nodeName);
		}
		else if(m_noFade)
		{
			Node.LoadNode(m_nodeName);
		}
		else
		{
			SceneLoader.LoadSceneThroughBlack(m_nodeName);
		}
		return null;
	}
}
