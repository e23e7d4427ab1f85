/*
 * Holds a gear and lists the other slots with their distances. Two gears mesh when their radii sum
 * exactly to the listed distance. Move passes a rotation to meshed neighbours with its sign
 * flipped. CheckDirection passes a requested direction the same way and fails on a conflict.
 * Directions it sets stay until ClearDirection resets them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GearPlacementSlotDistance
{
	public int Distance;
	public GearPlacementSlot Slot;
}

[AddComponentMenu("Activity/Gear Placement/Slot")]
public class GearPlacementSlot : MonoBehaviour
{
	public GearPlacementGear Gear;
	public bool Fixed;
	public GearPlacementSlotDistance[] Others;
	private bool m_bMoving;
	
	private IEnumerable MeshedGears()
	{
		foreach(GearPlacementSlotDistance l_COther in Others)
		{
			// Exact equality: gears with radii 2 and 3 mesh only at Distance 5.
			if(l_COther.Slot.Gear != null && Gear.Radius + l_COther.Slot.Gear.Radius == l_COther.Distance)
			{
				yield return l_COther.Slot;
			}
		}
	}
	
	public virtual IEnumerator Move(float a_fAmount, float a_fTime)
	{
		// Without m_bMoving, A would move B and B would move A again forever. A moving slot
		// ignores calls back into it.
		if(m_bMoving || Gear == null)
		{
			yield break;
		}
		
		m_bMoving = true;
		
		foreach(GearPlacementSlot l_CSlot in MeshedGears())
		{
			// Neighbours are started without waiting, so the whole chain animates at once.
			StartCoroutine(l_CSlot.Move(-a_fAmount, a_fTime));
		}
		
		if (Gear != null)
		{
			yield return StartCoroutine(Gear.Move(a_fAmount, a_fTime));
		}
		
		m_bMoving = false;
	}
	
	public virtual bool CheckDirection(GearPlacementGear.Direction a_eRequestedDirection)
	{
		// None marks an unvisited gear. A first visit sets the direction and sends the opposite
		// one on. A later visit only compares, so a ring of three meshed gears fails.
		if(Gear.RequestedDirection == GearPlacementGear.Direction.None)
		{
			Gear.RequestedDirection = a_eRequestedDirection;
			
			foreach(GearPlacementSlot l_CSlot in MeshedGears())
			{
				if(!l_CSlot.CheckDirection(a_eRequestedDirection == GearPlacementGear.Direction.Clockwise ? GearPlacementGear.Direction.Counterclockwise : GearPlacementGear.Direction.Clockwise))
				{
					return false;
				}
			}
			
			return true;
		}
		else
		{
			return a_eRequestedDirection == Gear.RequestedDirection;
		}
	}
	
	public void ClearDirection()
	{
		if(Gear != null)
		{
			Gear.RequestedDirection = GearPlacementGear.Direction.None;
		}
	}
}
