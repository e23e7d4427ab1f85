using UnityEngine;

// Scrolls the inventory tray by m_step slots when tapped (negative for the left button).
[AddComponentMenu("GUI/Inventory/Inventory Scroll Button")]
public class InventoryScrollButton : MonoBehaviour
{
	public int m_step = 1;

	public void OnInputUp()
	{
		if (GameGUIManager.Interactive)
		{
			InventoryDisplay.AdjustScrollTarget(m_step);
		}
	}
}
