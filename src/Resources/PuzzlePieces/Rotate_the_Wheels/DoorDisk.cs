/*
 * A disk that is dropped into DoorDiskPuzzle when PlacedVar turns true, and can then be dragged
 * between slots. It listens to PlacedVar from Start until OnDestroy. On placement it clears its
 * slot, re-evaluates puzzle activity, jumps to the last input point and lets TryDrop snap it into
 * a slot. Dragging lifts it to z -20, and release drops it back to z -10.
 */
using UnityEngine;

public class DoorDisk : MonoBehaviour, IStateListener
{
	public StateBool		PlacedVar;
	public StateInt			PositionVar;
	public int				GoalSlot;
	
	public bool Dragging { get; private set; }
	
	public bool Complete
	{
		get { return PositionVar.Value == GoalSlot; }
	}
	
	public void Start()
	{
		StateManager.Subscribe(PlacedVar, this);
		if (PlacedVar.Value)
		{
			transform.position = DoorDiskPuzzle.SlotPosition(PositionVar.Value);
		}
	}
	
	public void OnDestroy()
	{
		StateManager.Unsubscribe(PlacedVar, this);
	}
	
	public void OnStateChange()
	{
		if (PlacedVar.Value)
		{
			// -1 means no slot, which lets TryDrop fall back to the nearest free slot.
			PositionVar.Value = -1;
			DoorDiskPuzzle.CheckActive();
			transform.position = new Vector3(HybridInput.LastInputPosition.x,
											 HybridInput.LastInputPosition.y,
											 transform.position.z);
			DoorDiskPuzzle.TryDrop(this);
		}
	}
	
	public void OnInputDown()
	{
		if (PlacedVar.Value)
		{
			Dragging = true;
			transform.position = new Vector3(transform.position.x,
											 transform.position.y,
											 -20.0f);
		}
	}
	
	public void OnDragEnded()
	{
		if (PlacedVar.Value)
		{
			DoorDiskPuzzle.TryDrop(this);
			// Dragging is still true during TryDrop, so IsSlotFree treats this disk's old slot as
			// free and the disk may land back there.
			Dragging = false;
			transform.position = new Vector3(transform.position.x,
											 transform.position.y,
											 -10.0f);
		}
	}
}
