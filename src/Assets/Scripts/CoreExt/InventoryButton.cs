/*
 * Forwards a numbered inventory slot's input to InventoryDisplay: presses only while the GUI is
 * interactive, and hover every frame while this object is last hovered.
 */
using UnityEngine;

[AddComponentMenu("GUI/Inventory/Inventory Slot Button")]
public class InventoryButton: GameGUIItem
{
	public int m_slotNumber;
	
	public int SlotNumber {
		get {
			return m_slotNumber;
		}
	}
	
	public void OnInputDown()
	{
		if (GameGUIManager.Interactive)
		{
			InventoryDisplay.MouseDownOnSlot(m_slotNumber);
		}
	}
	
	protected override void Update()
	{
		if (HybridInput.LastHovered == gameObject)
		{
			InventoryDisplay.MouseOverSlot(m_slotNumber);
		}
	}
}
