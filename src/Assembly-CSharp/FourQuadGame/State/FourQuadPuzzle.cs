/*
 * Keeps one scene-wide instance whose move time, move sound and input gate are read through static
 * methods. OnMoving runs once per move. It closes the gate, plays the sound, and waits MoveTime.
 * If any slot is not IsComplete, it reopens the gate. If every slot reports IsComplete, it starts
 * the completion coroutine and leaves the gate closed.
 */
using UnityEngine;
using System.Collections;

public class FourQuadPuzzle : Puzzle
{
	public FourQuadSlot[] Slots;
	public float MoveTime;
	public AudioClip MoveSound;

	/// <summary>
	/// Only the first Awake sets this; any later instance logs a warning, is never registered, and
	/// keeps m_bEnabled false.
	/// </summary>
	protected static FourQuadPuzzle s_CInstance;
	private bool m_bEnabled;
	
	void Awake()
	{
		if (s_CInstance != null)
		{
			Debug.LogWarning("An instance of FourQuadPuzzle already exists");
		}
		else
		{
			s_CInstance = this;
			m_bEnabled = true;
		}
	}
	
	public static float GetMoveTime()
	{
		return s_CInstance.MoveTime;
	}
	
	public static bool IsEnabled()
	{
		return s_CInstance.m_bEnabled;
	}
	
	public static AudioClip GetMoveSound()
	{
		return s_CInstance.MoveSound;
	}
	
	public static IEnumerator OnMoving()
	{
		if (s_CInstance == null)
		{
			Debug.LogError("No instance of FourQuadPuzzle exists");
			yield break;
		}
		
		if(!s_CInstance.m_bEnabled)
		{
			yield break;
		}
		
		s_CInstance.m_bEnabled = false;
		
		if (s_CInstance.MoveSound != null)
		{
			AudioManager.PlaySFX(s_CInstance.MoveSound);
		}
		
		yield return new WaitForSeconds(s_CInstance.MoveTime);
		
		foreach (FourQuadSlot l_CSlot in s_CInstance.Slots)
		{
			if (!l_CSlot.IsComplete)
			{
				s_CInstance.m_bEnabled = true;
				yield break;
			}
		}
		
		s_CInstance.StartCoroutine(s_CInstance.OnCompleted());
	}
	
	public override bool CanBeActive
	{
		get
		{
			return base.CanBeActive && GetComponent<MetaState>().State == Level.States.ZoomedIn;
		}
	}
	
	protected override void Update()
	{
		Active = CanBeActive;
		base.Update();
	}
}
