/*
 * Input component that, on an input down, registers itself with HybridInput as the interloper and
 * remembers where the press happened. On release it unregisters. If the release hit its own
 * object, it re-sends a zoom-out input at the recorded point while the object is briefly on the
 * ignore-raycast layer, so the hit reaches whatever lies beneath. ZoomOut resets the desired scale
 * and position to the start values.
 */
using UnityEngine;

public class PinchZoom :
	MonoBehaviour,
	IInputInterloper
{
	protected const float kDebugOverdriveTime = 0.1f;

	public Transform m_target;

	public Vector3 m_minScale = new Vector3(1f, 1f, 1f);
	public Vector3 m_maxScale = new Vector3(2.4f, 2.4f, 1f);
	public float m_threshold = 24f;
	public float m_zoomInOverdrive = 1.6f;
	public float m_zoomOutOverdrive = 1.0f;
	public float m_panOverdrive;

	public RectOffset m_panBoundaryAdjustment;

	public bool m_alwaysUpdateScale = false;

	protected Vector3 m_desiredScale = Vector3.one;
	protected Vector3 m_desiredPosition;

	protected Vector3 m_startPosition;

	protected bool m_isAnchored = false;
	protected bool m_isDoubleAnchored = false;
	protected Vector2 m_anchor1;
	protected Vector2 m_anchor2;
	protected Vector3 m_anchorPosition;
	protected Vector3 m_anchorScale;

	protected bool m_redoInput = false;
	protected bool m_enabled = false;
	protected Vector2 m_redoInputPosition;

	protected bool m_allowDebugInput = false;
	protected bool m_debugPan = false;
	protected float m_debugOverdriveTimeLeft;

	public void ZoomOut()
	{
		m_desiredScale = Vector3.one;
		m_desiredPosition = m_startPosition;
	}

	public void OnInputDown(Vector2 inputPosition)
	{
		m_enabled = true;
		m_debugPan = true;
		m_redoInput = true;

		m_redoInputPosition = inputPosition;

		HybridInput.RegisterInterloper(this);
	}

	public bool InputUp(Vector2 inputPosition, GameObject hitObject)
	{
		HybridInput.RegisterInterloper(null);
		m_debugPan = false;

		// The layer swap stops this object from catching its own re-sent input. The stored press
		// point is treated as a world point with z = 0 and converted to screen space.
		if (m_redoInput && hitObject == gameObject)
		{
			gameObject.layer = Layer.IgnoreRaycast;
			HybridInput.ProcessInput(Zoom.ZoomOut,
				Camera.main.WorldToScreenPoint((Vector3)m_redoInputPosition));
			gameObject.layer = Layer.Default;
		}


		return true;
	}

	public bool InputDown(Vector2 inputPosition, GameObject hitObject)
	{
		// As the interloper it expects only drag and up events, so a down event is logged as an
		// error and returns false.
		Debug.LogError("Pinchzoom got InputDown as interloper", gameObject);

		return false;
	}

	public bool InputDrag(Vector2 inputPosition, GameObject hitObject)
	{
		return true;
	}

	protected void Start()
	{
		gameObject.layer = Layer.IgnoreRaycast;
	}

	protected bool CatchInput
	{
		get
		{
			return InventoryDisplay.CurrentlySelectedItem == null;
		}
	}
}
