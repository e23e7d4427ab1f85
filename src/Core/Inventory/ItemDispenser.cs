/*
 * Subclasses decide each item's status and report it through the three protected setters. These
 * record it in this dispenser's table, register or unregister the dispenser with ItemManager, and
 * then have it recompute that item's availability. GetItemsFrom searches an object's ActionQueue,
 * nested children included, for the items it gives.
 */
using UnityEngine;
using System.Collections.Generic;

// Counterpart of ItemUser for things that give items: keeps whether each item can be had from here now
// (Immediate), later (Eventual) or no more, and keeps ItemManager up to date.
public class ItemDispenser : MonoBehaviour
{
	Dictionary<InventoryItem, ItemManager.ItemStatus> m_dispensedItems = new Dictionary<InventoryItem, ItemManager.ItemStatus>();

	/// <summary>
	/// An item that was never set, or was set to None, is not in the table, so the lookup falls
	/// back to None.
	/// </summary>
	public ItemManager.ItemStatus GetItemStatus(InventoryItem item)
	{
		ItemManager.ItemStatus status = ItemManager.ItemStatus.None;
		m_dispensedItems.TryGetValue(item, out status);
		return status;
	}

	// The items that the GetItemActions of the action queue on this object give.
	protected List<InventoryItem> GetItemsFrom(GameObject actionQueueObject)
	{
		List<InventoryItem> items = new List<InventoryItem>();
		ActionQueue queue = actionQueueObject.GetComponent<ActionQueue>();
		if (queue != null && queue.m_actions != null)
		{
			CollectItems(queue.m_actions, items);
		}
		return items;
	}

	protected void SetItemImmediatelyAvailable(InventoryItem item)
	{
		SetStatus(item, ItemManager.ItemStatus.Immediate);
	}

	protected void SetItemEventuallyAvailable(InventoryItem item)
	{
		SetStatus(item, ItemManager.ItemStatus.Eventual);
	}

	protected void SetItemUnavailable(InventoryItem item)
	{
		SetStatus(item, ItemManager.ItemStatus.None);
	}

	protected virtual void OnDestroy()
	{
		// The keys are copied before Clear so the loop can still visit them. Clearing first makes
		// this dispenser report None while ItemManager recomputes each item.
		InventoryItem[] items = new InventoryItem[m_dispensedItems.Count];
		m_dispensedItems.Keys.CopyTo(items, 0);
		m_dispensedItems.Clear();
		foreach (InventoryItem item in items)
		{
			ItemManager.UnregisterItemDispenser(this, item);
			ItemManager.UpdateItemAvailability(item);
		}
	}

	void SetStatus(InventoryItem item, ItemManager.ItemStatus status)
	{
		// An unchanged status returns early, so there is no registration change and no
		// availability event.
		if (GetItemStatus(item) == status)
		{
			return;
		}
		if (status == ItemManager.ItemStatus.None)
		{
			m_dispensedItems.Remove(item);
			ItemManager.UnregisterItemDispenser(this, item);
		}
		else
		{
			m_dispensedItems[item] = status;
			ItemManager.RegisterItemDispenser(this, item);
		}
		ItemManager.UpdateItemAvailability(item);
	}

	/// <summary>
	/// Walks the elements and their Children depth-first. Each item is added once, in the order it
	/// is first met. Null elements and GetItemActions without an item are skipped.
	/// </summary>
	static void CollectItems(IEnumerable<ActionQueueElement> elements, List<InventoryItem> items)
	{
		foreach (ActionQueueElement element in elements)
		{
			GetItemAction getItem = element as GetItemAction;
			if (getItem != null && getItem.m_item != null && !items.Contains(getItem.m_item))
			{
				items.Add(getItem.m_item);
			}
			if (element != null && element.Children != null)
			{
				CollectItems(element.Children, items);
			}
		}
	}
}
