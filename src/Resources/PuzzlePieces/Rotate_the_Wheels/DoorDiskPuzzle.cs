/*
 * Manages the slots and disks of a door puzzle through one static instance that the disks call
 * into. TryDrop gives a dropped disk a free slot, snaps it there and runs CheckComplete.
 * CheckComplete finishes the puzzle once every disk is in its GoalSlot while the puzzle is active.
 * CheckActive turns the puzzle on when all disks are placed and ActiveVar is not true, and off
 * otherwise.
 */
using UnityEngine;

public class DoorDiskPuzzle : Puzzle
{
	public DoorDisk[]	Disks;
	public Transform[]	Slots;
	public float		SlotDistance;
	public StateBool 	ActiveVar;
	public AudioClip	DropSound;
	
	protected static DoorDiskPuzzle s_CInstance = null;
	
	void Awake()
	{
		if (s_CInstance != null)
		{
			Debug.LogWarning("An instance of DoorDiskPuzzle already exists");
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
			Debug.LogError("No instance of DoorDiskPuzzle exists");
			return;
		}
		if (!s_CInstance.Active)
		{
			return;
		}
		foreach (DoorDisk l_CDoorDisk in s_CInstance.Disks)
		{
			if (!l_CDoorDisk.Complete)
			{
				return;
			}
		}

		s_CInstance.StartCoroutine(s_CInstance.OnCompleted());
	}

	public static void TryDrop(DoorDisk a_CDisk)
	{
		if (s_CInstance == null)
		{
			Debug.LogError("No instance of DoorDiskPuzzle exists");
			return;
		}
		for (int i = 0; i < s_CInstance.Slots.Length; i++)
		{
			// The first free slot by index wins, not the closest: if slots 0 and 1 are both within
			// SlotDistance, slot 0 is taken.
			if ((a_CDisk.transform.position - s_CInstance.Slots[i].position).magnitude < s_CInstance.SlotDistance &&
				s_CInstance.IsSlotFree(i))
			{
				a_CDisk.PositionVar.Value = i;
				break;
			}
		}
		// A disk dragged out of a slot still holds that slot's index here. If no slot is in range,
		// it snaps back where it was. Only a fresh placement at -1 reaches this nearest-slot
		// search.
		if (a_CDisk.PositionVar.Value == -1)
		{
			// Slots 1000 or more units away are never chosen by this search.
			float l_fMinDistance = 1000.0f;
			for (int i = 0; i < s_CInstance.Slots.Length; i++)
			{
				float l_fDistance = (a_CDisk.transform.position - s_CInstance.Slots[i].position).magnitude;
				if (l_fDistance < l_fMinDistance &&
					s_CInstance.IsSlotFree(i))
				{
					a_CDisk.PositionVar.Value = i;
					l_fMinDistance = l_fDistance;
				}
			}
		}
		
		if (s_CInstance.DropSound != null)
		{ AudioManager.PlaySFX(s_CInstance.DropSound); }
		
		a_CDisk.transform.position = s_CInstance.Slots[a_CDisk.PositionVar.Value].position;
		CheckComplete();
	}
	
	public bool IsSlotFree(int a_nIndex)
	{
		foreach (DoorDisk l_CDoorDisk in Disks)
		{
			// A disk being dragged does not occupy its slot.
			if (l_CDoorDisk.PlacedVar.Value && l_CDoorDisk.PositionVar.Value == a_nIndex && !l_CDoorDisk.Dragging)
			{
				return false;
			}
		}
		return true;
	}
	
	public override bool CanBeActive
	{
		get	
		{
			foreach (DoorDisk l_CDoorDisk in Disks)
			{
				// Disks with no PlacedVar count as placed.
				if (l_CDoorDisk.PlacedVar != null && !l_CDoorDisk.PlacedVar.Value)
				{
					return false;
				}
			}
			// A true ActiveVar keeps the puzzle from activating.
			return (ActiveVar == null) || !ActiveVar.Value;
		}
	}
	
	public static void CheckActive()
	{
		if (s_CInstance == null)
		{
			Debug.LogError("No instance of DoorDiskPuzzle exists");
			return;
		}
		if (s_CInstance.CanBeActive)
		{
			if (!s_CInstance.Active)
			{
				s_CInstance.Active = true;
			}
		}
		else
		{
			s_CInstance.Active = false;
		}
	}
	
	public override void Skip()
	{
		foreach (DoorDisk l_CDoorDisk in Disks)
		{
			l_CDoorDisk.PositionVar.Value = l_CDoorDisk.GoalSlot;
			l_CDoorDisk.transform.position = Slots[l_CDoorDisk.GoalSlot].position;
		}
		// CheckComplete starts OnCompleted only if the puzzle is Active.
		CheckComplete();
	}
	
	public static Vector3 SlotPosition(int a_nIndex)
	{
		// Any index outside the slots, including -1 for an unplaced disk, yields the origin.
		if (a_nIndex >= 0 && a_nIndex < s_CInstance.Slots.Length)
		{
			return s_CInstance.Slots[a_nIndex].position;
		}
		return Vector3.zero;
	}
}
