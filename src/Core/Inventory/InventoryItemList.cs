using UnityEngine;

// The asset listing every inventory item the tray can show.
public class InventoryItemList : ScriptableObject
{
	public InventoryItem[] m_inventoryItems = new InventoryItem[0];
}
