/*
 * A draggable gear that knows its current slot and remembers its starting slot as HomeSlot, which
 * GearPlacementPuzzle.GetSlot falls back to. Input, drag end, and PlacedVar turning true hand the
 * gear to GearPlacementPuzzle's static pull and place methods. Move spins the gear over time by an
 * arc length.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Activity/Gear Placement/Gear")]
public class GearPlacementGear : MonoBehaviour, IStateListener
{
	public enum Direction {None, Clockwise, Counterclockwise};
	
	public int Radius;
	public AudioClip RotateSound;
	public GearPlacementSlot Slot;
	public StateBool PlacedVar;
	
	private GearPlacementSlot m_CHomeSlot;
	private Direction m_eRequestedDirection;
	
	public virtual Direction RequestedDirection
        {
	        get
                {    
	            return m_eRequestedDirection;
	        }
	        set
                {
	            m_eRequestedDirection = value;
	        }
	}
	
	void Start()
	{
		m_CHomeSlot = Slot;
		if (PlacedVar != null)
		{
			StateManager.Subscribe(PlacedVar, this);
		}
	}
	
	void OnDestroy()
	{
		if (PlacedVar != null)
		{
			StateManager.Unsubscribe(PlacedVar, this);
		}
	}

	public void OnStateChange()
	{
		if (PlacedVar.Value)
		{
			transform.position = new Vector3(HybridInput.LastInputPosition.x, HybridInput.LastInputPosition.y, transform.position.z);
			GearPlacementPuzzle.TryPlaceGear(this);
		}
	}
	
	public GearPlacementSlot HomeSlot
	{
		get
		{
			return m_CHomeSlot;
		}
	}
	
	public virtual IEnumerator Move(float a_fAmount, float a_fTime)
	{
		if (RotateSound != null)
		{
			AudioManager.PlaySFX(RotateSound);
		}
		float l_fEndTime = Time.time + a_fTime;
		while (Time.time < l_fEndTime)
		{
			yield return 1;
			// Divides the arc by Pi*Radius, takes this frame's share of a_fTime, then converts
			// radians to degrees; e.g. amount 10, Radius 5, time 1 adds about 36.5 degrees in
			// total.
			transform.localEulerAngles += Vector3.forward * ((a_fAmount / (Mathf.PI * Radius)) * Time.deltaTime / a_fTime) * (180 / Mathf.PI);
		}
	}
	
	public void OnInputDown()
	{
		// With no PlacedVar assigned the gear always reacts; otherwise only once PlacedVar is
		// true.
		if(!PlacedVar || PlacedVar.Value)
		{
			GearPlacementPuzzle.TryPullGear(this);
		}
	}
	
	public void OnDragEnded()
	{
		if(!PlacedVar || PlacedVar.Value)
		{
			GearPlacementPuzzle.TryPlaceGear(this);
		}
	}
}
