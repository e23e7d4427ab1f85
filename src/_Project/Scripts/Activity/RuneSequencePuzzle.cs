using UnityEngine;
using System.Collections;

/// <summary>
/// The puzzle in the village where the player reads the sequence of runes that form a word in a particular order.
/// </summary>
public class RuneSequencePuzzle : Puzzle
{
	public RuneSequenceRune[]			Sequence;			// The order in which the runes must be read
	public GameObject					CorrectPrefab;		// The indicator prefab for 'yes'
	public GameObject					IncorrectPrefab;	// The indicator prefab for 'no'
	public AudioClip 					CorrectSound;		// The sound to play for yes
	public AudioClip					IncorrectSound;		// The sound to play for no
	public StateBool[]					ActiveVars;			// The states which are required to enable the puzzle
	public StateBool					CompleteVar;		// If the puzzle has been completed this progression
	public float						CorrectDelay;		// The delay until they can speak the next rune
	public float						IncorrectDelay;		// The delay until they can speak the first rune

	int 								m_nProgress;		// The player's progress through the sequence
	
	protected static RuneSequencePuzzle s_CInstance;		// The singleton instance of the puzzle

	public static bool IsBusy { get; set; }

	IEnumerator DelayUnsetBusy(float a_fDelay)
	{
		yield return new WaitForSeconds(a_fDelay);
		IsBusy = false;
	}

	void Awake()
	{
		// A second instance only logs. The static calls keep using the first instance.
		if (s_CInstance != null)
		{
			Debug.LogWarning("An instance of RuneSequencePuzzle already exists");
		}
		else
		{
			s_CInstance = this;
			m_nProgress = 0;
		}
	}

	/// <summary>
	/// Indicates that a rune has been read by an individual rune object, causing an indicator symbol to pop up and, if the
	/// player is on the right rune in the sequence, for the scene to progress.
	/// </summary>
	/// <param name="a_CRune">The rune that has been read.</param>
	public static void SpeakRune(RuneSequenceRune a_CRune)
	{
		if (s_CInstance == null)
		{
			Debug.LogError("No instance of RuneSequencePuzzle exists");
			return;
		}
		
		// Test to see if the rune speaker is the right one in the sequence
		if (a_CRune == s_CInstance.Sequence[s_CInstance.m_nProgress])
		{

			if (s_CInstance.CorrectSound != null)
			{
				AudioManager.PlaySFX(s_CInstance.CorrectSound);
			}
			// The indicator spawns 5 units along +z from the rune.
			a_CRune.Indicator = (GameObject)Instantiate(s_CInstance.CorrectPrefab, a_CRune.transform.position + Vector3.forward * 5f, Quaternion.identity);
			s_CInstance.m_nProgress++;
			// Setting CompleteVar at the end makes CanBeActive false, so Update will not turn the
			// puzzle on again.
			if (s_CInstance.m_nProgress >= s_CInstance.Sequence.Length)
			{
				if (s_CInstance.CompleteVar != null)
				{
					s_CInstance.CompleteVar.Value = true;
				}
				
				// No more rune sequence to be done
				s_CInstance.StartCoroutine(s_CInstance.OnCompleted());
			}
			// IsBusy is only cleared here, after the delay. Nothing in this class sets it.
			s_CInstance.StartCoroutine(s_CInstance.DelayUnsetBusy(s_CInstance.CorrectDelay));
		}
		else
		{
			// Play a sound to show the rune is wrong
			if (s_CInstance.IncorrectSound != null)
			{
				AudioManager.PlaySFX(s_CInstance.IncorrectSound);
			}
			a_CRune.Indicator = (GameObject)Instantiate(s_CInstance.IncorrectPrefab, a_CRune.transform.position + Vector3.forward * 5f, Quaternion.identity);
			
			// Clears the indicators of the runes read so far, except the one just spoken, whose
			// new 'no' indicator must stay. For example, with Sequence A, B, C, reading A then C
			// clears A's indicator and resets progress to 0.
			for (int i = 0; i < s_CInstance.m_nProgress; ++i)
			{
				if (s_CInstance.Sequence[i] != a_CRune) s_CInstance.Sequence[i].Indicator = null;
			}
			
			s_CInstance.m_nProgress = 0;
			s_CInstance.StartCoroutine(s_CInstance.DelayUnsetBusy(s_CInstance.IncorrectDelay));
		}
	}


	#region Puzzle state overrides
	/// <summary>
	/// Whether the puzzle is ready to become active or not.
	/// </summary>
	public override bool CanBeActive
	{
		get
		{
			// Null entries are ignored, and a null CompleteVar never blocks activation.
			foreach(StateBool var in ActiveVars)
			{
				if (var != null && !var.Value) return false;
			}
			return CompleteVar == null || !CompleteVar.Value;
		}
	}

	/// <summary>
	/// When this puzzle is being updated, check that it can be active.
	/// </summary>
	protected override void Update()
	{
		// This only ever turns Active on; nothing here turns it off.
		if (!Active && CanBeActive)
		{
			Active = true;
		}

		base.Update();
	}

	/// <summary>
	/// Allows other scripts to query whether the puzzle is available to be played.
	/// </summary>
	/// <returns>Whether the script is active or not.</returns>
	public static bool IsActive { get {return s_CInstance.Active;} }
	#endregion
	
	public override void Skip()
	{
		StartCoroutine(PlaySkip());
	}
	
	IEnumerator PlaySkip()
	{
		SkippableLockout.Add();
		
		// Feeds the expected rune each frame. The loop ends only once m_nProgress reaches
		// Sequence.Length.
		while (m_nProgress < Sequence.Length)
		{
			Sequence[m_nProgress].OnInputDown();
			yield return 1;
		}

		SkippableLockout.Subtract();
	}
}
