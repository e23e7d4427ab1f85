/*
 * Shows a subtitled audio clip and waits until its last line's end time or a skip. With m_annoying
 * set, it does nothing if it ran under m_annoyingTimeout real seconds ago or if a subtitle is
 * already playing.
 */
using System.Collections;

using UnityEngine;

[AddComponentMenu("")]
public class SubtitleAction : Action {
    public const float m_annoyingTimeout = 8.0f;
	public SubtitledAudio m_subtitle;

    public bool m_annoying;
    /// <summary>
    /// Starting one timeout in the past means the first run is never throttled.
    /// </summary>
    protected float m_lastPlayed = -m_annoyingTimeout;
    
	#region ActionQueueElement
	public override string ActionName { get { return "Play Subtitle"; } }
	#endregion ActionQueueElement
	
	#region Action
	protected override IEnumerator _StartAction(ActionProcessor processor) {
        if (m_annoying) {
            if ((UnityEngine.Time.realtimeSinceStartup < m_lastPlayed + m_annoyingTimeout) || Subtitles.IsPlaying) {
                yield break;
            }
        }
		
		Subtitles.PlaySubtitle(m_subtitle);
        m_lastPlayed = UnityEngine.Time.realtimeSinceStartup;
		// The wait lasts until the last line's end time, counted in scaled game time from now.
		float endTime = Time.time + m_subtitle.lines[m_subtitle.lines.Length-1].endTime;
		while (Time.time < endTime && !m_skipping) {
			yield return 1;
		}
		m_skipping = false;
	}
	
	public override void SkipPostPlay(ActionProcessor processor) {
		Subtitles.HaltSubtitle();
	}
	
	/// <summary>
	/// Only a skip during playback sets m_skipping to end the wait loop; after playback, the
	/// display is just halted.
	/// </summary>
	public override void SkipWhilePlaying(ActionProcessor processor) {
		m_skipping = true;
		Subtitles.HaltSubtitle();
	}
	#endregion Action
}
