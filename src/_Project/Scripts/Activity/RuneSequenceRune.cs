using UnityEngine;
using System.Collections;

/// <summary>
/// The individual rune script for the rune sequence puzzle, requires to play its translation and notify the puzzle
/// when it is read.
/// </summary>
public class RuneSequenceRune : MonoBehaviour
{
	public SubtitledAudio				Translation;			// The translation subtitle and audio clip

	GameObject							m_CIndicator;			// The indicator associated with checking a rune
	
	public GameObject Indicator
	{
		set { if (m_CIndicator != null) DestroyImmediate(m_CIndicator); m_CIndicator = value; }
	}

	public void OnInputDown()
	{
		if (!RuneSequencePuzzle.IsBusy && RuneSequencePuzzle.IsActive)
		{
			RuneSequencePuzzle.IsBusy = true;
			StartCoroutine(SpeakRune());
		}
	}

	IEnumerator SpeakRune()
	{
		if (!RuneSequencePuzzle.IsActive)
			yield break;

		if (Translation != null)
		{
			Subtitles.PlaySubtitle(Translation);
		}
		while (Subtitles.IsPlaying)
		{
			yield return 1;
		}
		RuneSequencePuzzle.SpeakRune(this);

	}
}
