/*
 * Drives a combination lock through one static instance that dials reach after each turn.
 * CheckComplete finishes the puzzle once every dial is at its goal, but only while the puzzle can
 * be active. That means the base allows it, the completion toggle is false and every requirement
 * var is true. Update switches the puzzle on as soon as that holds.
 */
using UnityEngine;

[AddComponentMenu("Activity/Combo Lock 3D/Puzzle")]
public class ComboLock3DPuzzle : Puzzle
{
	public ComboLock3DDial[] Dials;
	public StateBool m_completionToggle;		// Ensures that one puzzle does not toggle state multiple times.
	public StateBool[] m_requirementVars;		// Do not activate unless all of these are true.

	/// <summary>
	/// Only the first instance to Awake registers here; later ones just log a warning.
	/// </summary>
	protected static ComboLock3DPuzzle s_CInstance = null;
	
	public override bool CanBeActive
	{
		// An empty m_requirementVars array passes, because TrueForAll is true on no elements.
		get	{ return base.CanBeActive && !m_completionToggle.Value && System.Array.TrueForAll(m_requirementVars, x => x.Value); }
	}

	void Awake()
	{
		if (s_CInstance != null)
		{
			Debug.LogWarning("An instance of ComboLock3DPuzzle already exists");
		}
		else
		{
			s_CInstance = this;
		}
	}

	public static void CheckComplete()
	{
		if (s_CInstance == null)
		{
			Debug.LogWarning("No instance of ComboLock3DPuzzle exists");
			return;
		}
		if (!s_CInstance.CanBeActive)
		{
			return;
		}
		
		s_CInstance.m_completionToggle.Value = false;
		foreach (ComboLock3DDial l_CDial in s_CInstance.Dials)
		{
			if (!l_CDial.IsComplete)
			{
				return;
			}
		}
		// Setting the toggle makes CanBeActive false, so later dial moves return early and
		// OnCompleted starts once.
		s_CInstance.m_completionToggle.Value = true;
		s_CInstance.StartCoroutine(s_CInstance.OnCompleted());
	}
	
	public override void Skip()
		{
			m_completionToggle.Value = true;
			StartCoroutine(OnCompleted());
		}

	protected override void Update()
	{
		if(!Active && CanBeActive)
		{
			Active = true;
		}
		base.Update ();
	}

}
