/*
 * Grants a collected sprite: it sets m_stateVar, then animates the sprite into the inventory when
 * m_item is set, or into the journal otherwise. A null sprite only sets the state. It declares
 * that a profile lock is required.
 */
using System;
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class GetItemAction : Action
{
	public Sprite m_sprite;
	public InventoryItem m_item;
	public StateBool m_stateVar;
	
	public override string ActionName
	{ get { return "Get Item"; } }
	
	public override ProfileLockRequirement LockRequirement
	{
		get
		{ return ProfileLockRequirement.Requires; }
	}
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		if(m_sprite == null)
		{
			m_stateVar.Value = true;
			yield break;
		}
		
		SpriteUV uv = m_sprite.GetSpriteUV();
		SpriteMaterial mat = m_sprite.SpriteMaterial;
		
		// Set the state here, in case item acquisition is skipped
		m_stateVar.Value = true;
		
		if(m_item)
		{
			InventoryTab.ShowItemAcquisitionTip(m_item);
			yield return InventoryDisplay.AnimateItemAcquisition(m_item, m_sprite.transform, uv, mat, m_stateVar);
		}
		else
		{
			yield return BookButton.CollectJournalItem(m_sprite.transform, uv, mat);
		}
	}
	
	public override Coroutine Skip(ActionProcessor processor)
	{
		// Skipping plays no animation but still records the item as collected.
		m_stateVar.Value = true;
		return null;
	}
}
