/*
 * Gives hidden-object hints. It tracks dispensers whose items are immediately available and
 * registers itself as the hint user while its layer is active. On request it spawns the hint
 * prefab at a random tracked dispenser. InstanceCount counts live instances.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class HOHintGiver : MonoBehaviour, IHintUser
{	
	public static int InstanceCount {
		private set;
		get;
	}
	
	public GameObject HintPrefab;
	
	private Dictionary<InventoryItem, ItemDispenser> m_CAvailableItems;
	
	private void Awake()
	{
		++InstanceCount;
		m_CAvailableItems = new Dictionary<InventoryItem, ItemDispenser>();
		
		ItemManager.ItemAvailabilityChanged += SetItemAvailability;
		// Runs once in Awake so that registration reflects the current layer before any zoomup
		// event arrives.
		OnZoomupChanged();
		Zoomup.OnZoomupOpened += OnZoomupChanged;
		Zoomup.OnZoomupClosed += OnZoomupChanged;
	}

	private void Start() {
		InventoryTab.ForceShow = true;
	}	
	
	private void OnDestroy()
	{
		--InstanceCount;
		
		if (HintStatus.RegisteredHintUser == this)
		{
			HintStatus.RegisteredHintUser = null;	
		}
		
		ItemManager.ItemAvailabilityChanged -= SetItemAvailability;
		Zoomup.OnZoomupOpened -= OnZoomupChanged;
		Zoomup.OnZoomupClosed -= OnZoomupChanged;
	}
	
	#region Interface IHintUser
	public HintMode GetHintMode()
	{
		return HintMode.HINT;
	}
	
	public HintUsageMode OnHintRequest()
	{
		if (m_CAvailableItems.Count > 0)
		{
			List<ItemDispenser> CAvailableItemList = m_CAvailableItems.Values.ToList<ItemDispenser>();
			// The integer Random.Range excludes its maximum, so any index can be picked.
			Vector3 CItemLocation = CAvailableItemList[Random.Range(0, CAvailableItemList.Count)].transform.position;
			

			GameObject CHint = Instantiate(HintPrefab, new Vector3(CItemLocation.x, CItemLocation.y, -2000.0f), Quaternion.identity) as GameObject;
			
			PinchZoom pinchZoom = GetComponent<PinchZoom>();
			if(pinchZoom)
			{
				pinchZoom.ZoomOut();
				// The zoom-out comes first, then the hint is parented to the zoom target.
				CHint.transform.parent = pinchZoom.m_target;
			}
			
			return HintUsageMode.CONSUME;
		}
		
		// With nothing available, the request passes on.
		return HintUsageMode.FALLTHROUGH;
	}
	#endregion
	
	public void SetItemAvailability(InventoryItem a_CItem, ItemDispenser a_CDispenser, ItemManager.ItemStatus a_eStatus)
	{
		// Immediate with a dispenser adds the item, and the first dispenser per item is kept. Any
		// other status removes it. Immediate with a null dispenser changes nothing.
		if(a_CDispenser != null && a_eStatus == ItemManager.ItemStatus.Immediate)
		{
			if(!m_CAvailableItems.ContainsKey(a_CItem))
			{
				m_CAvailableItems.Add(a_CItem, a_CDispenser);
			}
		}
		else if(a_eStatus != ItemManager.ItemStatus.Immediate)
		{
			m_CAvailableItems.Remove(a_CItem);
		}
	}
	
	private void OnZoomupChanged() {
		if (Layer.IsActiveLayer(gameObject)) {
			HintStatus.RegisteredHintUser = this;
		} else if (!Layer.IsActiveLayer(gameObject) && HintStatus.RegisteredHintUser == this) {
			HintStatus.RegisteredHintUser = null;
			
		}
	}
}
