/*
 * Plays a SpriteAnimation, optionally cross-fading first from the sprite's current image to the
 * first frame. A looping animation ends the action once started; others wait out their duration
 * unless skipped. Any skip stops the animation and sets the sprite to m_fadeOutTo, or else the
 * sequence's last frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class PlaySpriteAnimationAction : Action {
	public SpriteAnimation m_spriteAnimation;
	public bool m_fadeInFromCurrent;
	public SpriteUV m_fadeOutTo;

	public PlaySpriteAnimationAction() : base() {
	}

	#region ActionQueueElement
	public override string ActionName { get { return "Play Sprite Animation"; } }

	protected override IEnumerator _StartAction(ActionProcessor processor) {
		m_skipping = false;
		Sprite sprite = m_spriteAnimation.GetComponent<Sprite>();
		if (m_fadeInFromCurrent) {
			// The fade takes m_fadingFactor of one frame and the wait the rest: at 0.1 s per frame
			// and factor 0.4, that is a 0.04 s fade then a 0.06 s wait.
			yield return sprite.FadeToSpriteUV(m_spriteAnimation.m_sequence.sprites[0],
				m_spriteAnimation.m_secondsPerFrame * m_spriteAnimation.m_fadingFactor);
			yield return new WaitForSeconds(m_spriteAnimation.m_secondsPerFrame * (1.0f - m_spriteAnimation.m_fadingFactor));
			// A skip during the fade keeps the frame Skip set and never starts playback.
			if (m_skipping) {
				yield break;
			}
		}
		m_spriteAnimation.Play();
		if (m_spriteAnimation.m_loop) {
			yield break;
		}
		yield return StartCoroutine(SkippableWait(m_spriteAnimation.Duration));
		m_skipping = false;
	}
	#endregion ActionQueueElement

	#region Action
	public override void SkipPostPlay(ActionProcessor processor) {
		Skip(processor);
	}
	public override void SkipWhilePlaying(ActionProcessor processor) {
		Skip(processor);
	}
	public override Coroutine Skip(ActionProcessor processor) {
		m_spriteAnimation.Stop();
		m_skipping = true;
		m_spriteAnimation.GetComponent<Sprite>().SetSpriteUV((m_fadeOutTo != null) ? m_fadeOutTo : 
			m_spriteAnimation.m_sequence.sprites[m_spriteAnimation.m_sequence.sprites.Length - 1]);
		return null;
	}
	#endregion Action
	
	/// <summary>
	/// Polls every frame so a skip cuts the wait short instead of running to the deadline.
	/// </summary>
	protected IEnumerator SkippableWait(float duration) {
		float endTime = Time.time + duration;
		while (Time.time < endTime && !m_skipping) {
			yield return 0;
		}
	}
}
