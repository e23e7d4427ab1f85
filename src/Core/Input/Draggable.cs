using UnityEngine;

// Makes the object follow the pointer from a press (HybridInput's OnInputDown, or a call) until the button is
// released, keeping the grab offset and its own depth; then sends "OnDragEnded" to the object.
[AddComponentMenu("Input/Draggable")]
public class Draggable : MonoBehaviour
{
	protected bool m_dragging;
	protected Vector2 m_grabOffset;

	public bool Dragging
	{
		get { return m_dragging; }
	}

	public void OnInputDown(Vector2 inputPosition)
	{
		if (!enabled)
		{
			return;
		}
		m_dragging = true;
		m_grabOffset = (Vector2)transform.position - inputPosition;
	}

	protected void LateUpdate()
	{
		if (!m_dragging)
		{
			return;
		}
		Vector2 target = HybridInput.LastInputPosition + m_grabOffset;
		transform.position = new Vector3(target.x, target.y, transform.position.z);
		if (!Input.GetMouseButton(0))
		{
			m_dragging = false;
			SendMessage("OnDragEnded", SendMessageOptions.DontRequireReceiver);
		}
	}
}
