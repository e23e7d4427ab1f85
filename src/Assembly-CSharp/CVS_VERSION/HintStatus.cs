/*
 * Tracks a hint meter and the last hint given, and answers the hint button. Update fills the meter
 * and drops a remembered challenge hint once the current location's challenge changes.
 * PressedHintButton spends a full meter on a registered hint user, the current quest text or the
 * location's challenge hint. When the meter is not full it repeats a still-valid earlier hint for
 * free. QuestText change events feed CheckQuestTextFresh, which marks new quest text as fresh so
 * it costs a full meter. A profile reset clears the remembered hints but not the meter.
 */
using UnityEngine;


[AddComponentMenu( "" )] // suppress
public class HintStatus : MonoBehaviour, IProfileDependent
{
	[SerializeField]
	protected OptionBool m_longHintOption;

	[SerializeField]
	protected AudioClip m_unreadySFX;

	public float m_secondsToFill = 30.0f;

	[SerializeField]
	protected float m_longFillTimeMultiplier = 3.0f;

	[SerializeField]
	protected float m_longSkipTimeMultiplier = 3.0f;


	private static HintStatus s_instance;

	private static ChallengeNode s_lastChallengeNode = null;

	private static string s_questText = null;

	private static bool s_freshQuest = false;

	private static float s_hintPower = 0.0f;

	public static IHintUser RegisteredHintUser { get; set; }

	/// <summary>
	/// While a puzzle is active, the meter reads and writes that puzzle's fill factor, so Update
	/// and Empty change only the static value it falls back to.
	/// </summary>
	public static float Fullness
	{ 
		get
		{ 
			if( PuzzleBase.ActivePuzzle )
			{
				return PuzzleBase.ActivePuzzle.HintFillFactor;
			}

			return s_hintPower; 
		}
		set
		{ 
			if( PuzzleBase.ActivePuzzle )
			{
				PuzzleBase.ActivePuzzle.HintFillFactor = value;
			}
			else
			{
				s_hintPower = Mathf.Clamp01( value );
			}
		}
	}

	public static HintMode DetectCurrentMode()
	{
		// The cast uses Unity's object truth test, so a destroyed hint user counts as absent and
		// the default HINT mode is used.
		if( (MonoBehaviour)RegisteredHintUser )
		{
			return RegisteredHintUser.GetHintMode();
		}

		return HintMode.HINT;
	}

	public static void ResetStatus()
	{
		s_lastChallengeNode = null;
		s_questText = null;
		s_freshQuest = false;
	}

	public static void PressedHintButton()
	{
		Debug.Log( "Pressed Hint Button..." );

		if( (MonoBehaviour)RegisteredHintUser ) // default behaviour, with appropriate exceptions
		{
			// An exact comparison is enough because the meter is clamped with Clamp01, which
			// yields exactly 1 once it is full.
			if( Fullness == 1.0f )
			{
				HintUsageMode hintUsageMode = RegisteredHintUser.OnHintRequest();

				// Only CONSUME and FALLTHROUGH are handled, so for any other mode nothing further
				// happens.
				if( hintUsageMode == HintUsageMode.CONSUME )
				{
					Debug.Log( "... Registered Hint User consumed hint." );
					Book.Open = false;
					Empty();
				}
				else if( hintUsageMode == HintUsageMode.FALLTHROUGH )
				{
					if( s_questText != null )
					{
						Debug.Log( "... falling past Registered Hint User to Quest" );
						GiveQuestHint();
					}
					else
					{
						Debug.Log( "... falling past Registered Hint User to DAG." );
						GiveChallengeGraphHint();
					}
				}
			}
			else // can't get a new hint
			{
				// Quest text that has already been shown can be repeated without charge, but fresh
				// quest text needs a full meter.
				if( s_questText != null && !s_freshQuest )
				{
					GiveQuestHint();
				}
				else if( s_lastChallengeNode != null )
				{
					Debug.Log( "... showing previous and still valid DAG hint" );

					HintDisplay.CurrentHint = s_lastChallengeNode.Hint;
					HintDisplay.Show();
				}
				else
				{
					Debug.Log( "... but it's not charged." );
					AudioManager.PlaySFX( s_instance.m_unreadySFX );
				}
			}
		}
		else // default behaviour
		{
			if( Fullness == 1.0f )
			{
				if( s_questText != null )
				{
					GiveQuestHint();
				}
				else
				{
					GiveChallengeGraphHint();
				}
			}
			else // not full...
			{
				if( s_questText != null && !s_freshQuest )
				{
					Debug.Log( "... showing previous and still valid Quest text" );
					GiveQuestHint();
				}
				else if( s_lastChallengeNode != null )
				{
					Debug.Log( "... showing previous and still valid DAG hint" );

					HintDisplay.CurrentHint = s_lastChallengeNode.Hint;
					HintDisplay.Show();
				}
			}
		}
		Debug.Log( "... but no Registered Hint User and it's not full." );
	}

	/// <summary>
	/// Runs every frame from Update, so a remembered node is forgotten as soon as the location's
	/// challenge changes, and the not-full path no longer repeats it.
	/// </summary>
	public static void ClearOldChallengeGraphHint()
	{
		ChallengeNode freshChallengeNode = ChallengeGraph.GetChallenge( StateManager.CurrentLocationVar().Value );

		if( freshChallengeNode == null || freshChallengeNode != s_lastChallengeNode )
		{
			s_lastChallengeNode = null;
		}
	}

	public static void GiveChallengeGraphHint()
	{
		GiveChallengeGraphHint( false );
	}

	public static void GiveChallengeGraphHint( bool free )
	{
		Debug.Log( "Issuing DAG hint" );

		ChallengeNode challengeNode = ChallengeGraph.GetChallenge( StateManager.CurrentLocationVar().Value );

		if( challengeNode == null )
		{
			Debug.LogError( "Asked for challenge node but got null." );
			return;
		}

		// Only a node that differs from the last one costs charge, and only when it is not free.
		// Asking again for the same node just shows its hint again.
		if( challengeNode != s_lastChallengeNode )
		{
			Debug.Log( "Received fresh DAG hint: " + challengeNode.Name );

			s_lastChallengeNode = challengeNode;
			HintDisplay.CurrentHint = challengeNode.Hint;

			if( !free )
			{
				Empty();
			}
		}
		else
		{
			Debug.Log( "DAG hint was the same as the last one you got: " + s_lastChallengeNode.Name );
		}

		HintDisplay.Show();
	}

	public static void GiveQuestHint()
	{
		Debug.Log( "Issuing Quest Hint" );

		// Comparing with the displayed hint makes a repeat of the same quest text free. Any other
		// text empties the meter.
		if( s_questText != HintDisplay.CurrentHint )
		{
			Empty();
		}

		s_freshQuest = false;

		HintDisplay.CurrentHint = s_questText;
		HintDisplay.Show();
	}

	public static float SkipTimeMultiplier
	{
		get
		{
			// With the long-hint option on, skip time is scaled by m_longSkipTimeMultiplier,
			// otherwise by 1.
			return s_instance.m_longHintOption.Value ? s_instance.m_longSkipTimeMultiplier : 1.0f;
		}
	}

	public static float HintTimeMultiplier
	{
		get
		{
			return s_instance.m_longHintOption.Value ? s_instance.m_longFillTimeMultiplier : 1.0f;
		}
	}

	private static void Empty()
	{
		s_hintPower = 0.0f;
	}

	/// <summary>
	/// A duplicate logs a warning but still registers with ProfileManager and subscribes to quest
	/// text changes.
	/// </summary>
	private void Awake()
	{
		if( s_instance != null )
		{
			Debug.LogWarning( "Multiple instances of HintStatus" );
		}
		else
		{
			s_instance = this;
		}

        // register with ProfileManager to get ProfileReset()
        ProfileManager.RegisterDependent(this);

		QuestText.QuestTextChanged += CheckQuestTextFresh;
	}

    public void ProfileReset()
    {
        ResetStatus();
    }

	public void CheckQuestTextFresh( TaggedText tt )
	{
		// Losing the quest text counts as fresh only when there was text before. The text is then
		// cleared, so the button falls back to challenge hints.
		if( tt == null )
		{
			s_freshQuest = (s_questText != null);
			s_questText = null;
		}
		else
		{
			// Freshness compares localized text, so an event that resolves to the same string
			// keeps the quest marked as already seen.
			string potentialQuestText = LocalText.Get( tt.text.InterpretEscapeStrings() );

			s_freshQuest = (s_questText != potentialQuestText);

			s_questText = potentialQuestText;
		}
	}

	private void Update()
	{
		// Fill time is m_secondsToFill times the multiplier. For example, 30 s with the long
		// option at 3 takes 90 s, so each frame adds deltaTime/90.
		s_hintPower += Time.deltaTime / (m_secondsToFill * HintTimeMultiplier);
		s_hintPower = Mathf.Clamp01( s_hintPower );

		ClearOldChallengeGraphHint();
	}
}
