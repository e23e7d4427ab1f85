/*
 * Chooses a random SubtitledAudio into m_subtitle and runs SubtitleAction's playback as a separate
 * coroutine. An empty array does nothing.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class RandomSubtitleAction : SubtitleAction
{
	public override string ActionName { get { return "Play Random Subtitle"; } }
	
	public SubtitledAudio[] SubtitleClips;
	
	protected void Reset()
	{
		SubtitleClips = new SubtitledAudio[0];
	}
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		if(SubtitleClips.Length > 0)
		{
			// Random.Range with int bounds excludes the upper bound, so with 3 clips the index is
			// 0, 1 or 2.
			m_subtitle = SubtitleClips[Random.Range(0, SubtitleClips.Length)];
			StartCoroutine(base._StartAction(processor));
		}
		yield break;
	}	
}
