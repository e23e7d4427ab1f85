/*
 * Moves a gear along an ordered list of slots instead of turning it in place. A large enough
 * rotation steps it one slot forward or back, animating its position between the two slots.
 * Reaching the last slot asks the puzzle to check for completion. CurrentPosition holds the index
 * into Positions and is kept in step with each slot's Gear link.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Activity/Gear Placement/Goal Gear")]
public class GearPlacementGoalGear : GearPlacementGear
{
	public GearPlacementSlot[] Positions;
	public StateInt CurrentPosition;
	public float RattleThreshold;
	
	public override Direction RequestedDirection
	{
		get
		{
			// Always reports clockwise, and the setter ignores writes, so direction propagation
			// and ClearDirection cannot change it.
			return Direction.Clockwise;
		}
		set
		{
		}
	}
	
	void Awake()
	{
		AttachToSlot();
	}
	
	private void AttachToSlot()
	{
		transform.position = Positions[CurrentPosition.Value].transform.position;
		Slot = Positions[CurrentPosition.Value];
		Positions[CurrentPosition.Value].Gear = this;
	}
	
	public override IEnumerator Move(float a_fAmount, float a_fTime)
	{
		if(Mathf.Abs(a_fAmount) < RattleThreshold)
		{
			yield break;
		}
		
		// A negative amount steps to the higher index: at position 2, an amount of -1 targets 3.
		int l_nNextPosition = a_fAmount < 0 ? CurrentPosition.Value + 1 : CurrentPosition.Value - 1;
		
		// Stepping past either end of Positions does nothing, and no sound plays.
		if (l_nNextPosition < 0 || l_nNextPosition >= Positions.Length)
		{
			yield break;
		}
		
		if (RotateSound != null)
		{
			AudioManager.PlaySFX(RotateSound);
		}

		float l_fStartTime = Time.time;
		
		while (Time.time < l_fStartTime + a_fTime)
		{
			yield return 1;
			// Linear interpolation: halfway through a_fTime the gear sits midway between the two
			// slots.
			transform.position = Positions[CurrentPosition.Value].transform.position + (Positions[l_nNextPosition].transform.position - Positions[CurrentPosition.Value].transform.position) * (Time.time - l_fStartTime) / a_fTime;
		}
		
		// Slot links are swapped before AttachToSlot so that it snaps to the new slot and re-links
		// it.
		Positions[CurrentPosition.Value].Gear = null;
		Positions[l_nNextPosition].Gear = this;
		CurrentPosition.Value = l_nNextPosition;
		
		AttachToSlot();
		
		if(CurrentPosition.Value >= Positions.Length - 1)
		{
			GearPlacementPuzzle.CheckComplete();
		}
	}
}
