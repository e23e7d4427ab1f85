/*
 * Plays its subtitled audio when started and halts subtitles when disabled.
 */
using UnityEngine;

[AddComponentMenu("")] // suppress
public class JournalAudio : MonoBehaviour
{
	public SubtitledAudio m_audio;

    void  Start()
    {
		Subtitles.PlaySubtitle(m_audio);
    }

    void OnDisable()
    {
		Subtitles.HaltSubtitle();
    }
}
