/*
 * Base for objects that consume inventory items. For each item, it tracks whether the item is
 * usable immediately or eventually, and keeps ItemManager's registrations in step with that map.
 * An item is registered when it is first added and unregistered when it is removed.
 * UpdateItemUsability is called after every status change so the manager can recompute it.
 * OnDestroy unregisters whatever is still tracked.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemUser : MonoBehaviour
{
	public bool Automatic;
	public bool Animate;

	Dictionary<InventoryItem,ItemManager.ItemStatus> m_usedItems = new Dictionary<InventoryItem, ItemManager.ItemStatus>();

	public virtual void OnAutoUse( InventoryItem a_CItem ) { }

	public virtual bool KeepItem
	{
		get
		{
			return false;
		}
	}
	
	protected void SetItemImmediatelyUsable( InventoryItem a_CItem )
	{
		ItemManager.ItemStatus eOldStatus = ItemManager.ItemStatus.None;
		m_usedItems.TryGetValue( a_CItem, out eOldStatus );
		
		// Registration happens only for an item's first status; moving from Eventual to Immediate
		// just updates the stored status.
		if( eOldStatus == ItemManager.ItemStatus.None )
		{
			ItemManager.RegisterItemUser( this, a_CItem );
		}
		
		// Setting the same status again does nothing, so repeated calls don't trigger extra
		// usability updates.
		if( eOldStatus != ItemManager.ItemStatus.Immediate )
		{
			m_usedItems[a_CItem] = ItemManager.ItemStatus.Immediate;
			ItemManager.UpdateItemUsability( a_CItem );
		}
	}
	
	protected void SetItemEventuallyUsable( InventoryItem a_CItem )
	{
		ItemManager.ItemStatus eOldStatus = ItemManager.ItemStatus.None;
		m_usedItems.TryGetValue( a_CItem, out eOldStatus );
		
		if( eOldStatus == ItemManager.ItemStatus.None )
		{
			ItemManager.RegisterItemUser( this, a_CItem );
		}
		
		if( eOldStatus != ItemManager.ItemStatus.Eventual )
		{
			m_usedItems[a_CItem] = ItemManager.ItemStatus.Eventual;
			ItemManager.UpdateItemUsability( a_CItem );
		}
	}
	
	protected void SetItemUnusable( InventoryItem a_CItem )
	{
		if( m_usedItems.ContainsKey( a_CItem ) )
		{
			ItemManager.UnregisterItemUser( this, a_CItem );
			m_usedItems.Remove( a_CItem );
			ItemManager.UpdateItemUsability( a_CItem );
		}
	}
	
	protected void SetAllUnusable()
	{
		if( m_usedItems.Count > 0 )
		{
			// Keys are copied and the map is cleared before notifying the manager. This way the
			// manager sees this user as holding no items when UpdateItemUsability runs, and the
			// loop doesn't walk a dictionary that is being changed.
			InventoryItem[] usedItems = new InventoryItem[ m_usedItems.Count ];
			m_usedItems.Keys.CopyTo( usedItems, 0 );
			m_usedItems.Clear();
			
			for( int i = 0; i < usedItems.Length; ++i )
			{
				ItemManager.UnregisterItemUser( this, usedItems[i] );
				ItemManager.UpdateItemUsability( usedItems[i] );
			}
		}
	}
	
	public bool IsItemImmediatelyUsable( InventoryItem a_CItem )
	{
		ItemManager.ItemStatus eStatus = ItemManager.ItemStatus.None;
		m_usedItems.TryGetValue( a_CItem, out eStatus );
		return (eStatus == ItemManager.ItemStatus.Immediate);
	}
	
	public bool IsItemEventuallyUsable( InventoryItem a_CItem )
	{
		ItemManager.ItemStatus eStatus = ItemManager.ItemStatus.None;
		m_usedItems.TryGetValue( a_CItem, out eStatus );
		return (eStatus == ItemManager.ItemStatus.Eventual);
	}
	
	protected virtual void OnDestroy()
	{
		foreach( InventoryItem cItem in m_usedItems.Keys )
		{
			ItemManager.UnregisterItemUser( this, cItem );
		}
	}
}
