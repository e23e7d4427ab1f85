/*
 * Runs an action queue when the selected inventory item matches m_item, and an optional fallback
 * queue for any other item. Per-meta-state flags in m_info gate it. SetItemUsability tells the
 * ItemUser base whether the item is usable now, later or not at all. That check reruns on Start,
 * on meta-state changes and when a zoomup opens or closes. A selection change refreshes the
 * sibling ClickLauncher.
 */
using UnityEngine;

[AddComponentMenu("Game Building/Item Click Launcher")]
[RequireComponent(typeof(ClickLauncher))]
public class ItemClickLauncher : ItemUser, IManagedInput, IMetaStateControlled {
	public InventoryItem m_item;
	public ActionQueue m_actionQueue = null;
	public ActionQueue m_wrongItemActionQueue = null;
	public bool m_keepItemSelected = false;
	public LinkedBool[] m_info = new LinkedBool[0];
	public int m_priority = 10; // Higher than normal ClickLauncher

	#region IMetaStateControlled
	protected MetaState m_controller;
	public MetaState Controller {
		get {
			// Outside play mode the controller is looked up again on every access. At runtime the
			// first one found is cached.
			if ((Application.isEditor && !Application.isPlaying) || !m_controller) {
				m_controller = MetaState.FindController(transform);
			}
			return m_controller;
		}
		set{
			m_controller = value;
		}
	}
	#endregion

	#region IManagedInput
	public int Priority {
		get{
			return m_priority;
		}
	}

	public bool WantsInput {
		get{
			// Needs the current state's flag and some selected item, which does not have to be
			// m_item.
			return m_info[Controller.State].val && 
					(InventoryDisplay.CurrentlySelectedItem != null);
		}
	}
	#endregion

	protected void Reset() {
		m_info = new LinkedBool[0];
		SyncToMetaState();
	}
	
	public void OnMetaStateChange() {
		SetItemUsability();
	}
	
	public void SyncToMetaState() {
		if (Controller != null) {
			Controller.StandardSync(this, ref m_info);
		}
	}
	
	public bool OnManagedInputUp() {
		InventoryItem currentItem = InventoryDisplay.CurrentlySelectedItem;
		if (currentItem == null || m_actionQueue == null || !m_info[Controller.State].val) {
			return false;
		}
		// For a wrong item, input is consumed only when a fallback queue exists. Otherwise false
		// lets other input handlers try.
		if (m_item != currentItem) {
			if (m_wrongItemActionQueue != null) {
				m_wrongItemActionQueue.StartActionQueue();
				return true;
			}
			return false;
		}
		InventoryDisplay.UsedSelectedItem = true;
		if (m_keepItemSelected) {
			InventoryDisplay.KeepCurrentItemSelected = true;
		}
		m_actionQueue.StartActionQueue();
		return true;
	}
	
	protected void SetItemUsability() {
		if (m_info[Controller.State].val) {
			// An enabled item is usable now only while this object's layer is active. Otherwise it
			// is usable later.
			if (Layer.IsActiveLayer(gameObject)) {
				SetItemImmediatelyUsable(m_item);
			} else {
				SetItemEventuallyUsable(m_item);
			}
		} else {
			// Looks for any later state with the flag set. At state 1 with flags [F, F, T], index
			// 2 matches and the item is eventually usable.
			for(int i = Controller.State + 1; i < m_info.Length; ++i) {
				if (m_info[i].val) {
					SetItemEventuallyUsable(m_item);
					return;
				}
			}
			SetItemUnusable(m_item);
		}
	}
	
	protected void OnZoomupChanged() {
		SetItemUsability();
	}
	
	#region Initialization
	protected void Start() {
		SetItemUsability();
		Zoomup.OnZoomupOpened += OnZoomupChanged;
		Zoomup.OnZoomupClosed += OnZoomupChanged;
	}
	
	protected void Awake() {
		InventoryDisplay.SelectedItemChanged += OnSelectedItemChanged;
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
		InventoryDisplay.SelectedItemChanged -= OnSelectedItemChanged;
		Zoomup.OnZoomupOpened -= OnZoomupChanged;
		Zoomup.OnZoomupClosed -= OnZoomupChanged;
	}
	
	protected void OnSelectedItemChanged(InventoryItem newItem) {
		ClickLauncher launcher = GetComponent<ClickLauncher>();
		launcher.OnMetaStateChange();
	}
	#endregion

	/// <summary>
	/// Skips the state and item checks that OnManagedInputUp makes.
	/// </summary>
	public override void OnAutoUse( InventoryItem item ) {
		InventoryDisplay.UsedSelectedItem = true;
		if ( m_keepItemSelected ) {
			InventoryDisplay.KeepCurrentItemSelected = true;
		}
		m_actionQueue.StartActionQueue();
	}

	public override bool KeepItem {
		get { return m_keepItemSelected; }
	}
}
