using UnityEngine;
using System.Collections.Generic;

public interface ICaughtItemUser
{
	/// <summary>
	/// Inventory item use -- Do things with an item. Return true if you want to consume the item, false if not.
	/// </summary>
	bool ItemUsed(InventoryItem item);
	
	/// <summary>
	/// A list of items you want or need right now.
	/// </summary>
	/// <returns>
	/// The list of items you want or need right now.
	/// </returns>
	List<InventoryItem> DesiredItems();
}
