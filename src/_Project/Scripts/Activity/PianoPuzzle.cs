using UnityEngine;
using System.Collections;

/// <summary>
/// A script required for all pieces of the underwater puzzle where the player tries to play a tune in the correct order.
/// Controls the visual effect.
/// </summary>
[RequireComponent(typeof(Sprite))]
public class PianoKey : MonoBehaviour
{
	public AudioClip			Sound;				// The audio to accompany the click

	Sprite						m_CSprite;			// The Sprite component
	SpriteUV					m_CDown;			// The UV coordinates for the down state
	
	private static readonly float FADE_TIME = 0.2f;
	private static readonly float RELEASE_DELAY = 0.1f;
	
	void Start()
	{
		m_CSprite = GetComponent<Sprite>();
		m_CDown = m_CSprite.m_spriteUV;
		m_CSprite.SetSpriteUV(null);
	}
	
	/// <summary>
	/// when the key is pressed, lower it, play the sound and notify the puzzle the key has been pressed.
	/// </summary>
	public void OnInputDown()
	{
		StartCoroutine(PressKey());
	}
	
	IEnumerator PressKey()
	{
		yield return StartCoroutine(KeyPressedEffects());
		if (PianoPuzzle.IsActive())
		{
			PianoPuzzle.KeyPressed(this);
		}
	}
	
	public IEnumerator KeyPressedEffects()
	{
		if (Sound != null)
		{
			AudioManager.PlaySFX(Sound);
		}
		yield return m_CSprite.FadeToSpriteUV(m_CDown, FADE_TIME);
		yield return new WaitForSeconds(RELEASE_DELAY);
		yield return m_CSprite.FadeToSpriteUV(null, FADE_TIME);
	}
}

/// <summary>
/// A puzzle in the underwater city where the player has to interact with a piano-like device to play a tune
/// in the correct sequence. Each piano key has its own script which is also required.
/// </summary>
public class PianoPuzzle : Puzzle
{
	public PianoKey[]				GoalSequence;		// The notes to be played in order
	public AudioClip 				WrongSound;			// The audio to play for when the tune is wrong
	public StateBool[]				ActiveVars;			// The states which have to be true to begin the puzzle
	
	int 							m_nProgress;		// The player's progress through the tune
	
	protected static PianoPuzzle	s_CInstance;		// The singleton instance of the puzzle
	
	void Awake()
	{
		if (s_CInstance != null)
		{
			Debug.LogWarning("An instance of PianoPuzzle already exists");
		}
		else
		{
			s_CInstance = this;
			m_nProgress = 0;
		}
	}
	
	/// <summary>
	/// Sent by a PianoKey when it is physically pressed by the player.
	/// </summary>
	/// <param name="a_CKey">The key that has been pressed.</param>
	public static void KeyPressed(PianoKey a_CKey)
	{
		// Check to see if the key matches up with the next item in the correct sequence.
		if (a_CKey == s_CInstance.GoalSequence[s_CInstance.m_nProgress])
		{
			s_CInstance.m_nProgress++;
			if (s_CInstance.m_nProgress >= s_CInstance.GoalSequence.Length)
				s_CInstance.StartCoroutine(s_CInstance.OnCompleted());
		}
		else
		{
			s_CInstance.m_nProgress = 0;
			// Play a sound to show the item is wrong.
			if (s_CInstance.WrongSound != null)
			{
				AudioManager.PlaySFX(s_CInstance.WrongSound);
			}
		}
	}
	
	
	public override void Skip()
	{
		StartCoroutine(PlaySkip());
	}
	
	IEnumerator PlaySkip()
	{
		SkippableLockout.Add();
		for (int i = 0; i < GoalSequence.Length; ++i)
		{
			yield return StartCoroutine(GoalSequence[i].KeyPressedEffects());
		}
		SkippableLockout.Subtract();
		base.Skip();
	}

	/// <summary>
	/// Allows scripts to query whether the puzzle is active.
	/// </summary>
	/// <returns>Whether the puzzle is active.</returns>
	public static bool IsActive()
	{
		return s_CInstance.Active;
	}




	#region Puzzle state overrides
	/// <summary>
	/// Whether the puzzle is ready to become active.
	/// </summary>
	public override bool CanBeActive
	{
		get
		{
			foreach (StateBool var in ActiveVars)
			{
				if (var != null && !var.Value)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// When this puzzle starts to be updated, check its ready to become active.
	/// </summary>
	protected override void Update()
	{
		if (!Active && CanBeActive)
		{
			Active = true;
		}

		base.Update();
	}
	#endregion  
}
