using UnityEngine;
using System.Collections;

// Base of every Puzzle. One puzzle at a time is active; it is then the hint user, and the hint meter shows how much
// of m_secondsToSkip the player has spent on it. With a full meter the hint button skips the puzzle.
public abstract class PuzzleBase : MonoBehaviour, IHintUser, ISkippable
{
	protected static PuzzleBase m_activePuzzle;

	public ActionQueue m_actionQueueOnCompleted;

	// Unassisted play time (scaled by HintStatus.SkipTimeMultiplier) after which skipping is allowed.
	public float m_secondsToSkip = 120.0f;

	protected float m_timePassed;

	public static PuzzleBase ActivePuzzle
	{
		get { return m_activePuzzle; }
	}

	public float HintFillFactor
	{
		get { return m_secondsToSkip > 0.0f ? Mathf.Clamp01(m_timePassed / m_secondsToSkip) : 1.0f; }
		set { m_timePassed = Mathf.Clamp01(value) * m_secondsToSkip; }
	}

	public abstract bool Active { get; set; }

	public virtual bool HelpAvailable
	{
		get { return false; }
	}

	public virtual void OnHelpRequest()
	{
	}

	public virtual bool CanBeActive
	{
		get { return Layer.IsActiveLayer(gameObject); }
	}

	// Puzzles that do not manage Active themselves become active once they can: at once if they can here, else on the
	// first frame when no puzzle is active and they can. Only once: a puzzle that has been active is left alone.
	protected virtual void Start()
	{
		StartCoroutine(ActivateWhenReady());
	}

	IEnumerator ActivateWhenReady()
	{
		while (m_activePuzzle != null || !CanBeActive)
		{
			if (Active)
			{
				yield break;
			}
			yield return 0;
		}
		Active = true;
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnDisable()
	{
		Active = false;
	}

	public virtual void Skip()
	{
		StartCoroutine(OnCompleted());
	}

	protected virtual IEnumerator OnCompleted()
	{
		SkippableLockout.Add();
		yield return CompletionFanfare.Go();
		Active = false;
		SkippableLockout.Subtract();
		if (m_actionQueueOnCompleted)
		{
			m_actionQueueOnCompleted.StartActionQueue();
		}
	}

	public virtual HintMode GetHintMode()
	{
		return HintFillFactor >= 1.0f ? HintMode.SKIP : HintMode.CANTSKIP;
	}

	public virtual HintUsageMode OnHintRequest()
	{
		if (HintFillFactor < 1.0f)
		{
			return HintUsageMode.FALLTHROUGH;
		}
		m_timePassed = 0.0f;
		Skip();
		return HintUsageMode.CONSUME;
	}
}
