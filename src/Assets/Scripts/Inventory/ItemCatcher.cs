/*
 * Passes inventory item use to an assigned User, which decides whether each item is accepted.
 * Start marks the User's desired items as immediately usable and subscribes to selection changes.
 * While no item is selected, the object's layer is switched to ignore. User must be set before
 * Start runs.
 */
using UnityEngine;

[AddComponentMenu("Input/Item Catcher")]
public class ItemCatcher : ItemUser
{
	public ICaughtItemUser User
	{
		get;
		set;
	}

	public void OnInputUp()
	{
		InventoryItem cSelItem = InventoryDisplay.CurrentlySelectedItem;
		if( User.ItemUsed( cSelItem ) )
		{
			InventoryDisplay.UsedSelectedItem = true;
		}
	}
	
	protected void Start()
	{
		foreach( InventoryItem cItem in User.DesiredItems() )
		{
			SetItemImmediatelyUsable( cItem );
		}

		InventoryDisplay.SelectedItemChanged += new InventoryDisplay.SelectedItemChangedHandler(OnSelectedItemChanged);
		
		// On start, we won't have an item selected.
		Layer.SetLayerRecursive( gameObject, Layer.GetIgnore( gameObject ) );
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Unsubscribing with a new delegate works because delegates compare equal when their
		// target and method match.
		InventoryDisplay.SelectedItemChanged -= new InventoryDisplay.SelectedItemChangedHandler(OnSelectedItemChanged);
	}

	protected void OnSelectedItemChanged( InventoryItem newItem )
	{
		// No item selected
		if( newItem == null )
		{
			Layer.SetLayerRecursive( gameObject, Layer.GetIgnore( gameObject ) );
		}
		// An item is selected
		else
		{
			Layer.SetLayerRecursive( gameObject, Layer.GetDefault( gameObject ) );
		}
	}

	public override void OnAutoUse( InventoryItem item )
	{
		if( User.ItemUsed( item ) )
		{
			InventoryDisplay.UsedSelectedItem = true;
		}
	}
}
