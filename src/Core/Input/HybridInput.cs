using UnityEngine;
using System.Collections.Generic;

public enum Zoom
{
	ZoomOut
}

// Unified mouse/touch input. Each frame the pointer is raycast (through the open zoom-up's camera when the pointer
// is inside it and no SkippableLockout is active, else through the main camera, where the lockout's blocker sits) and "OnInputDown"/"OnInputUp" go to the object under the pointer,
// "OnInputDrag" to the object the press started on, with the pointer's world position as argument.
// A registered interloper sees each event first and may consume it; listeners see every event not consumed.
// The state is static so callers can register before the instance (in TitleInitPrefabs) wakes up; input is only
// processed while an instance runs.
[AddComponentMenu("Input/Hybrid Input")]
public class HybridInput : MonoBehaviour
{
	protected static HybridInput s_instance;
	protected static IInputInterloper s_interloper;
	protected static List<IInputListener> s_listeners = new List<IInputListener>();
	protected static GameObject s_dragTarget;
	protected static bool s_discardNextInputUp;
	protected static Vector2 s_touchscreenOffset;

	public static GameObject LastHovered { get; private set; }

	// World position of the pointer (x/y), touchscreen offset included.
	public static Vector2 LastInputPosition { get; private set; }

	public static bool Dragging
	{
		get { return s_dragTarget != null; }
	}

	public static bool DiscardNextInputUp
	{
		set { s_discardNextInputUp = value; }
	}

	// World-space offset between the finger and the point that is used (the held item is shown there).
	public static Vector2 TouchscreenOffset
	{
		set { s_touchscreenOffset = value; }
	}

	// Left-handed play: the offset goes the other way horizontally.
	public static bool MirrorTouchscreenOffset { get; set; }

	public static void AddListener(IInputListener listener)
	{
		if (!s_listeners.Contains(listener))
		{
			s_listeners.Add(listener);
		}
	}

	// null unregisters.
	public static void RegisterInterloper(IInputInterloper interloper)
	{
		s_interloper = interloper;
	}

	// Replays a whole tap (down then up) at a screen position.
	public static void ProcessInput(Zoom kind, Vector3 screenPosition)
	{
		GameObject hit = Pick(screenPosition);
		InputDown(hit);
		InputUp(hit);
	}

	protected void Awake()
	{
		if (s_instance != null && s_instance != this)
		{
			Debug.LogWarning("Multiple instances of HybridInput singleton.");
			return;
		}
		s_instance = this;
	}

	protected void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	protected void Update()
	{
		if (s_instance != this)
		{
			return;
		}
		LastHovered = Pick(Input.mousePosition);
		if (Input.GetMouseButtonDown(0))
		{
			InputDown(LastHovered);
		}
		else if (Input.GetMouseButton(0) && s_dragTarget != null)
		{
			InputDrag(LastHovered);
		}
		if (Input.GetMouseButtonUp(0))
		{
			InputUp(LastHovered);
		}
		if (!Input.GetMouseButton(0))
		{
			s_dragTarget = null;
		}
	}

	protected static GameObject Pick(Vector3 screenPosition)
	{
		Camera cam = Camera.main;
		int mask = 1 << Layer.Default;
		Zoomup zoomup = Zoomup.Current;
		if (zoomup != null && zoomup.camera.pixelRect.Contains(screenPosition) && !SkippableLockout.Active)
		{
			cam = zoomup.camera;
			mask = 1 << Layer.ZoomupOpen;
		}
		if (cam == null)
		{
			return null;
		}

		Vector2 offset = s_touchscreenOffset;
		if (MirrorTouchscreenOffset)
		{
			offset.x = -offset.x;
		}
		Ray ray = cam.ScreenPointToRay(screenPosition);
		ray = new Ray(ray.origin + (Vector3)offset, ray.direction);
		LastInputPosition = new Vector2(ray.origin.x, ray.origin.y);

		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
		{
			return hit.collider.gameObject;
		}
		return null;
	}

	protected static void InputDown(GameObject hit)
	{
		s_dragTarget = null;
		IInputInterloper interloper = Interloper;
		if (interloper != null && interloper.InputDown(LastInputPosition, hit))
		{
			return;
		}
		s_dragTarget = hit;
		Send(hit, "OnInputDown");
		foreach (IInputListener listener in Listeners())
		{
			listener.InputDown(LastInputPosition, hit);
		}
	}

	protected static void InputDrag(GameObject hit)
	{
		IInputInterloper interloper = Interloper;
		if (interloper != null && interloper.InputDrag(LastInputPosition, hit))
		{
			return;
		}
		Send(s_dragTarget, "OnInputDrag");
		foreach (IInputListener listener in Listeners())
		{
			listener.InputDrag(LastInputPosition, hit);
		}
	}

	protected static void InputUp(GameObject hit)
	{
		s_dragTarget = null;
		if (s_discardNextInputUp)
		{
			s_discardNextInputUp = false;
			return;
		}
		IInputInterloper interloper = Interloper;
		if (interloper != null && interloper.InputUp(LastInputPosition, hit))
		{
			return;
		}
		Send(hit, "OnInputUp");
		foreach (IInputListener listener in Listeners())
		{
			listener.InputUp(LastInputPosition, hit);
		}
	}

	// Receivers declare either () or (Vector2 worldPosition).
	protected static void Send(GameObject target, string message)
	{
		if (target != null)
		{
			target.SendMessage(message, LastInputPosition, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected static IInputInterloper Interloper
	{
		get { return Alive(s_interloper) ? s_interloper : null; }
	}

	protected static IInputListener[] Listeners()
	{
		s_listeners.RemoveAll(listener => !Alive(listener));
		return s_listeners.ToArray();
	}

	// Destroyed components still exist as C# objects; treat them as gone.
	protected static bool Alive(object o)
	{
		return o is Object ? (Object)o != null : o != null;
	}
}
