/*
 * Fades the full screen to a target alpha and color over m_duration, and playing waits for the
 * fade. Skipping, before or during play, reissues the fade with zero duration so the screen jumps
 * straight to the end state.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class CustomFadeAction : Action {
	public float m_endAlpha;
	public float m_duration;
	public Color m_color;
	public CustomFadeAction() : base() {
	}
	public override string ActionName { get { return "Fullscreen Fade"; } }
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		yield return FullscreenFader.FadeCustom(m_endAlpha, m_duration, m_color);
	}
	public override Coroutine Skip(ActionProcessor processor) {
		FullscreenFader.FadeCustom(m_endAlpha, 0.0f, m_color);
		return null;
	}
	public override void SkipWhilePlaying(ActionProcessor processor) {
		Skip(processor);
	}
}
