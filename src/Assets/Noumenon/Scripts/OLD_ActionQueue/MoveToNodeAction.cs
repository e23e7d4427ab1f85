/*
 * Loads another node through a white fade, a black fade or no fade, handing off the processor's
 * profile lock first. Playing waits out the fade time returned by the loader; skipping performs
 * the same load without waiting.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class MoveToNodeAction : Action {
	public bool m_whiteOut;
	public bool m_noFade;
	public bool m_useStandardSFX;
	public TransitionType m_soundSet;
	public string m_nodeName = string.Empty;

	#region ActionQueueElement
	public override string ActionName { get { return "Move to Node"; } }
	/// <summary>
	/// Counts as consuming the lock, so validation flags any lock-needing step placed after it.
	/// </summary>
	public override ProfileLockRequirement LockRequirement { get { return ProfileLockRequirement.Consumes; } }
	#endregion ActionQueueElement
	
	#region Action
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		// The lock is taken from the processor and cleared before the load starts.
		processor.TransferProfileLock().Clear();
		if (m_useStandardSFX) {
			TransitionSounds.Play(m_soundSet);
		}
		float fadeTime;
		if (m_whiteOut) {
			fadeTime = SceneLoader.LoadSceneThroughWhite(m_nodeName);
		}
		else if (m_noFade) {
			fadeTime = 0;
			Node.LoadNode(m_nodeName);
		}
		else {
			fadeTime = SceneLoader.LoadSceneThroughBlack(m_nodeName);
		}
		
		// With no fade, fadeTime is 0 and the loop below exits at once.
		float endTime = Time.time + fadeTime;
		while (Time.time < endTime && !m_skipping) {
			yield return 1;
		}
		m_skipping = false;
		yield break;
	}
	public override Coroutine Skip(ActionProcessor processor) {
		processor.TransferProfileLock().Clear();
		if (m_whiteOut) {
			SceneLoader.LoadSceneThroughWhite(m_nodeName);
		}
		else if (m_noFade) {
			Node.LoadNode(m_nodeName);
		}
		else {
			SceneLoader.LoadSceneThroughBlack(m_nodeName);
		}
		return null;
	}
	#endregion Action
}
