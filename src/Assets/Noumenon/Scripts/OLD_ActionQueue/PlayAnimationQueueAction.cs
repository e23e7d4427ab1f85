/*
 * Plays an animation queue and waits for its total Length. Either skip hook sets the flag that
 * ends the wait, and the player is then stopped; the default Skip does nothing for this step.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("")]
public class PlayAnimationQueueAction : Action {
	public AnimationQueuePlayer m_animationQueuePlayer;

	#region ActionQueueElement
	public override string ActionName { get { return "Play Animation Queue"; } }
	#endregion ActionQueueElement
	
	#region Action
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		m_animationQueuePlayer.PlayQueue();
		
		float endTime = Time.time + m_animationQueuePlayer.Length;
		while (Time.time < endTime && !m_skipping) {
			yield return 1;
		}

		if (m_skipping) {
			m_animationQueuePlayer.Stop();
		}

		m_skipping = false;
	}
	public override void SkipPostPlay(ActionProcessor processor) {
		m_skipping = true;
	}
	#endregion Action
}
