/*
 * Plays a clip on an Animation component and waits for its length minus m_antiWaitTime. Rewind can
 * later return the object to the clip's first frame unless the persist flag matching the skipped
 * state is set.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class PlayAnimationAction : Action, IRewindableAction {
    public Animation m_animation;
    public AnimationClip m_clip;
    public bool m_persistIfSkipped = false;
    public bool m_persistIfNotSkipped = false;
    public float m_antiWaitTime = 0;
    public bool m_crossfade = false;
    
	#region ActionQueueElement
	public override string ActionName { get { return "Play Animation"; } }
	#endregion ActionQueueElement
	
	#region Action
    protected override IEnumerator _StartAction(ActionProcessor processor) {
        // An inactive object is switched on for playback and switched off again after the wait,
        // which restores its earlier state.
        bool rootWasInactive = false;
        if (!m_animation.gameObject.activeSelf) {
            rootWasInactive = true;
            m_animation.gameObject.SetActive(true);
        }
        m_animation.clip = m_clip;
        if (m_crossfade) {
            m_animation.CrossFade(m_clip.name);    
        } else {
            m_animation.Play();
        }
        // Example: a 2 s clip with m_antiWaitTime 0.5 releases the wait after 1.5 s while the clip
        // keeps playing.
        float endTime = Time.time + m_clip.length - m_antiWaitTime;
        while (Time.time < endTime && !m_skipping) {
            yield return 1;
        }
        m_skipping = false;
        if (rootWasInactive) {
            m_animation.gameObject.SetActive(false);
        }
    }
    public void Rewind(bool skipped) {
        if ((skipped && m_persistIfSkipped) || (!skipped && m_persistIfNotSkipped)) {
            return;
        }
        m_animation.clip = m_clip;
        // Play, Rewind and Sample apply the clip's first-frame pose; Stop then halts playback at
        // that pose.
        m_animation.Play();
        m_animation.Rewind();
        m_animation.Sample();
        m_animation.Stop();
    }
	#endregion Action
}
