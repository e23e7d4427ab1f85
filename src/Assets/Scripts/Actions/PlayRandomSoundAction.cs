/*
 * Picks one clip at random from SoundClips into m_soundClip and hands playback to
 * PlaySoundAction's coroutine. An empty array plays nothing.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class PlayRandomSoundAction : PlaySoundAction
{
	public override string ActionName { get { return "Play Random Sound"; } }
	
	public AudioClip[] SoundClips;
	
	protected void Reset()
	{
		// Unity calls Reset when the component is added or reset in the editor, so the array
		// starts empty rather than null.
		SoundClips = new AudioClip[0];
	}
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		if(SoundClips.Length > 0)
		{
			m_soundClip = SoundClips[Random.Range(0, SoundClips.Length)];
			// Started as a separate coroutine, so this action finishes at once rather than waiting
			// for the sound.
			StartCoroutine(base._StartAction(processor));
		}
		yield break;
	}
}
