using UnityEngine;

// Handles letting the player pick up this item.
[AddComponentMenu("GUI/Inventory/Item Parade Item")]
public class ItemParadeItem : MonoBehaviour
{
	public InventoryItem m_item = null;
	public Sprite m_sprite;
	public StateBool m_stateVariable = null;

	protected bool m_collected = false;

	public void Collect()
	{
		if( !m_collected )
		{
			m_collected = true;

			// save since we will be dead before this animation finishes.
			SpriteUV uv = m_sprite.GetSpriteUV();
			SpriteMaterial mat = m_sprite.SpriteMaterial;
			m_stateVariable.Value = true;

			if( m_item != null )
			{
				InventoryDisplay.AnimateItemAcquisition( m_item, m_sprite.transform, uv, mat, m_stateVariable );
			}
			else
			{
				BookButton.CollectJournalItem( m_sprite.transform, uv, mat );
			}

			// we're done now.
			ItemParade.PickedUpItem();
			renderer.enabled = false;
		}
	}
}
