/*
 * Plays a sound effect through the audio manager and by default does not hold the queue. When the
 * queue is skipped and m_dieIfQueueSkipped is set, a sound with more than kDieOffTime left fades
 * out over that time and then stops; otherwise it plays on.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("")]
public class PlaySoundAction : Action {
	public const float kDieOffTime = 0.2f;
	
	public AudioClip m_soundClip;
	public bool m_dieIfQueueSkipped = false;
	protected AudioSource m_audioSource;
	public bool m_continueOverLevelLoad = true;

	public PlaySoundAction() : base() {
		m_wait = false;
	}

	#region ActionQueueElement
	public override string ActionName { get { return "Play Sound"; } }
	#endregion ActionQueueElement
	
	#region Action
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		m_audioSource = AudioManager.PlaySFX(m_soundClip, m_continueOverLevelLoad);
		float endTime = Time.time + m_soundClip.length;
		while (Time.time < endTime && !m_skipping) {
			yield return 1;
		}
		m_skipping = false;
	}
	
	public override void SkipPostPlay(ActionProcessor processor) {
		// Fades only if the source still exists and more than 0.2 s of the clip remain; a sound
		// that is nearly done is left to finish.
		if (m_dieIfQueueSkipped && m_audioSource && (m_audioSource.time < m_audioSource.clip.length - kDieOffTime)) {
			StartCoroutine(FadeOut());
		}
	}
	
	public override void SkipWhilePlaying(ActionProcessor processor) {
		m_skipping = true;
		// Waits is checked here, so a non-waiting sound is not faded by this path.
		if (Waits && m_dieIfQueueSkipped && m_audioSource && m_audioSource.time < m_audioSource.clip.length - kDieOffTime) {
			StartCoroutine(FadeOut());
		}
	}
	
	protected IEnumerator FadeOut() {
		float originalVolume = m_audioSource.volume;
		float t = 0;
		while (t < kDieOffTime) {
			if (m_audioSource) {
				// Example: at t = 0.1 the volume is half of the original.
				m_audioSource.volume = Mathf.Lerp(originalVolume, 0, Mathf.InverseLerp(0, kDieOffTime, t));
			}
			yield return 0;
			t += Time.deltaTime;
		}
		// The source may have been destroyed during the fade, hence the checks.
		if (m_audioSource) {
			m_audioSource.Stop();
		}
	}
	#endregion Action
}
