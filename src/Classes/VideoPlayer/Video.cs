using System;
using UnityEngine;

/// <summary>
/// Premade video that can be played by the video player. Holds an audio clip, a sequence of imgaes, and a subtitle.
/// </summary>
[Serializable]
public class Video
{
	public TaggedText Title;			/// Title to display in the list
	public AudioClip Sound;				/// Audio to play when video plays
	public SpriteSequence Images;		/// Images to display in the video screens
	public SubtitledAudio Subtitle;		/// Subtitle to play
	public StateBool ActiveVar;			/// If this is true, show this video.
    public Animation SFXAnimation;      /// Something special animates this
}
