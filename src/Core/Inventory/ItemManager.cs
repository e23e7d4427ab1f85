/*
 * Keeps one list of registered users and one of registered dispensers per inventory item.
 * ItemDispenser adds and removes itself, then calls UpdateItemAvailability. Each Update method
 * prunes destroyed entries, scores the rest and raises one event with the winning entry and its
 * status. When there is no winner it reports null and None.
 */
using UnityEngine;
using System.Collections.Generic;

// Which ItemUsers can use each inventory item and which ItemDispensers can give it. An item's usability
// (availability) is the best status among its users (dispensers); an automatic user wins a tie, so the tray
// can use the item at once when its slot is clicked.
public static class ItemManager
{
	/// <summary>
	/// The Update methods compare statuses numerically, so this order matters: None &lt; Eventual
	/// &lt; Immediate.
	/// </summary>
	public enum ItemStatus
	{
		None,
		Eventual,
		Immediate
	}

	public delegate void ItemAvailabilityChangedHandler(InventoryItem item, ItemDispenser dispenser, ItemStatus status);
	public delegate void ItemUsabilityChangedHandler(InventoryItem item, ItemUser user, ItemStatus status);

	public static event ItemAvailabilityChangedHandler ItemAvailabilityChanged;
	public static event ItemUsabilityChangedHandler ItemUsabilityChanged;

	private static Dictionary<InventoryItem, List<ItemUser>> s_users = new Dictionary<InventoryItem, List<ItemUser>>();
	private static Dictionary<InventoryItem, List<ItemDispenser>> s_dispensers = new Dictionary<InventoryItem, List<ItemDispenser>>();

	public static void RegisterItemUser(ItemUser user, InventoryItem item)
	{
		Add(s_users, item, user);
	}

	public static void UnregisterItemUser(ItemUser user, InventoryItem item)
	{
		Remove(s_users, item, user);
	}

	public static void RegisterItemDispenser(ItemDispenser dispenser, InventoryItem item)
	{
		Add(s_dispensers, item, dispenser);
	}

	public static void UnregisterItemDispenser(ItemDispenser dispenser, InventoryItem item)
	{
		Remove(s_dispensers, item, dispenser);
	}

	public static void UpdateItemUsability(InventoryItem item)
	{
		ItemUser best = null;
		ItemStatus bestStatus = ItemStatus.None;
		List<ItemUser> users;
		if (item != null && s_users.TryGetValue(item, out users))
		{
			// Destroyed users compare equal to null under Unity's overload, so they are dropped
			// before anything queries them.
			users.RemoveAll(u => u == null);
			foreach (ItemUser user in users)
			{
				ItemStatus status = user.IsItemImmediatelyUsable(item) ? ItemStatus.Immediate : user.IsItemEventuallyUsable(item) ? ItemStatus.Eventual : ItemStatus.None;
				// On a tie with a non-None status, an automatic user takes over only from a
				// non-automatic best; otherwise the first user met keeps it. best cannot be null
				// here, because bestStatus rises above None only once a user is taken. Example: a
				// manual Immediate user followed by an automatic Immediate one makes the automatic
				// one best.
				if (status > bestStatus || (status == bestStatus && status != ItemStatus.None && user.Automatic && !best.Automatic))
				{
					best = user;
					bestStatus = status;
				}
			}
		}
		// The event fires even when nothing changed or the item has no users.
		if (ItemUsabilityChanged != null)
		{
			ItemUsabilityChanged(item, best, bestStatus);
		}
	}

	public static void UpdateItemAvailability(InventoryItem item)
	{
		ItemDispenser best = null;
		ItemStatus bestStatus = ItemStatus.None;
		List<ItemDispenser> dispensers;
		if (item != null && s_dispensers.TryGetValue(item, out dispensers))
		{
			dispensers.RemoveAll(d => d == null);
			foreach (ItemDispenser dispenser in dispensers)
			{
				ItemStatus status = dispenser.GetItemStatus(item);
				// The comparison is strictly greater, so among equal dispensers the first
				// registered wins.
				if (status > bestStatus)
				{
					best = dispenser;
					bestStatus = status;
				}
			}
		}
		if (ItemAvailabilityChanged != null)
		{
			ItemAvailabilityChanged(item, best, bestStatus);
		}
	}

	/// <summary>
	/// Creates the list on first use and ignores duplicate entries. Remove leaves an emptied list
	/// in the table.
	/// </summary>
	private static void Add<T>(Dictionary<InventoryItem, List<T>> table, InventoryItem item, T entry)
	{
		List<T> list;
		if (!table.TryGetValue(item, out list))
		{
			list = new List<T>();
			table[item] = list;
		}
		if (!list.Contains(entry))
		{
			list.Add(entry);
		}
	}

	private static void Remove<T>(Dictionary<InventoryItem, List<T>> table, InventoryItem item, T entry)
	{
		List<T> list;
		if (table.TryGetValue(item, out list))
		{
			list.Remove(entry);
		}
	}
}
