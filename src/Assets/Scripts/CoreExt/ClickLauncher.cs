/*
 * Starts a per-state action queue when clicked, choosing the queue by the controlling MetaState's
 * current State, and sets the availability of the inventory items found on each queue's object
 * relative to that state. On input up, the click goes to every IManagedInput on this object in
 * descending priority until one reports handling it. State changes also switch the object's layer
 * depending on whether any of those components wants input. Zoomup open and close events re-run
 * the availability pass.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Game Building/Click Launcher")]
public class ClickLauncher : ItemDispenser, IManagedInput, IMetaStateControlled {
	public LaunchInfo[] m_queues = new LaunchInfo[0];
	public int m_priority = 0; // Blocking input priority
	/// <summary>
	/// Item lists run parallel to m_queues; an entry stays null where that queue has no action
	/// queue.
	/// </summary>
	private System.Collections.Generic.List<InventoryItem>[] m_queueItems = new System.Collections.Generic.List<InventoryItem>[0];

	#region IMetaStateControlled
	protected MetaState m_controller;
	public MetaState Controller {
		get {
			// In the editor outside play mode the controller is looked up on every access, so
			// hierarchy edits are picked up.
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
			// Controller.State must be a valid index into m_queues.
			return m_queues[Controller.State].actionQueue != null;
		}
	}
	#endregion

	#region Helpers

	protected System.Collections.Generic.List<IManagedInput> m_minions;
	protected System.Collections.Generic.List<IManagedInput> Minions {
		get {
			if (m_minions == null) {
				m_minions = new List<IManagedInput>();
				foreach (Component comp in gameObject.GetComponents(typeof(IManagedInput))) {
					m_minions.Add((IManagedInput)comp);
				}
				// Sorts by descending priority, so priorities 5 and 2 are tried in that order; the
				// list is cached after first use.
				m_minions.Sort((a, b) => b.Priority - a.Priority);
			}
			return m_minions;
		}
	}
	#endregion

	protected void Reset() {
		m_queues = new LaunchInfo[0];
		SyncToMetaState();
	}

	public void OnMetaStateChange() {
		if (Controller == null) {
			Debug.LogWarning(name + " cannot handle callback without MetaState component");
			return;
		}
		// The object stays on its default layer only while some component wants input; otherwise
		// it moves to the ignore layer.
		if (Minions.Exists( (minion)=> minion.WantsInput)) {
			gameObject.layer = Layer.GetDefault(gameObject);
		} else {
			gameObject.layer = Layer.GetIgnore(gameObject);
		}
		SetItemAvailability();
	}


	public void SyncToMetaState() {
		if (Controller != null) {
			Controller.StandardSync(this, ref m_queues);
		}
	}

	protected void SyncItems() {
		m_queueItems = new System.Collections.Generic.List<InventoryItem>[m_queues.Length];
		for (int i = 0; i < m_queues.Length; i++) {
			if (m_queues[i].actionQueue != null) {
				m_queueItems[i] = GetItemsFrom(m_queues[i].actionQueue.gameObject);
			}
		}
	}

	protected void SetItemAvailability() {
		if (Controller == null) {
			return;
		}
		// A change in the number of queues is the only thing that triggers a rebuild.
		if (m_queues.Length != m_queueItems.Length) {
			SyncItems();
		}
		for(int i = 0; i < m_queueItems.Length; ++i) {
			// && binds tighter than ||, so null lists are always skipped, and the current state's
			// items are skipped only while the layer is active.
			if (i == Controller.State && Layer.IsActiveLayer(gameObject) || m_queueItems[i] == null) {
				continue;
			}
			foreach (InventoryItem item in m_queueItems[i]) {
				// With State 1, queue 0's items become unavailable and queue 2's eventually
				// available.
				if (i < Controller.State) {
					SetItemUnavailable(item);
				} else {
					SetItemEventuallyAvailable(item);
				}
			}
		}
		if (Controller.State < m_queueItems.Length &&
			m_queueItems[Controller.State] != null &&
			Layer.IsActiveLayer(gameObject)) {
			foreach (InventoryItem item in m_queueItems[Controller.State]) {
				SetItemImmediatelyAvailable(item);
			}
		}
	}

	protected void OnZoomupChanged() {
		SetItemAvailability();
	}

	#region Callbacks
	public void OnInputUp(Vector2 point) {
		foreach (IManagedInput minion in Minions) {
			if (minion.OnManagedInputUp()) {
				break;
			}
		}
	}

	public bool OnManagedInputUp() {
		ActionQueue queue = m_queues[Controller.State].actionQueue;
		if (queue != null) {
			queue.StartActionQueue();
			return true;
		} else {
			return false;
		}
	}
	#endregion

	#region Initialization
	protected void Start() {
		SetItemAvailability();
		// Removed again in OnDestroy so the events stop calling this component.
		Zoomup.OnZoomupOpened += OnZoomupChanged;
		Zoomup.OnZoomupClosed += OnZoomupChanged;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		Zoomup.OnZoomupOpened -= OnZoomupChanged;
		Zoomup.OnZoomupClosed -= OnZoomupChanged;
	}
	#endregion
}
