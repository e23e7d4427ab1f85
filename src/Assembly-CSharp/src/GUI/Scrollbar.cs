/*
 * Maps a slider placed between two marker transforms to a Value from 0 to 1. A press sets Value
 * from the projection of the input point onto the min-to-max line, and dragging keeps updating it
 * until HybridInput reports the drag has ended.
 */
using UnityEngine;

[AddComponentMenu("GUI/Scrollbar")]
public class Scrollbar : MonoBehaviour 
{
	public Transform m_minSliderPosition;
	public Transform m_maxSliderPosition;
	public Transform m_slider;
	
	protected bool m_dragging;
	
	protected float m_value;
	
	public float Value 
	{ 
		get { return m_value; }
		set 
		{ 
			// Clamping pins the slider at an end whenever the projection falls outside the line; a
			// projection of 1.3 becomes 1.
			m_value = Mathf.Clamp01(value);
			m_slider.position = Vector3.Lerp(m_minSliderPosition.position, m_maxSliderPosition.position, m_value);
		}
	}
	
	protected void OnInputDown(Vector2 position)
	{
		m_dragging = true;
		Vector2 dir = (m_maxSliderPosition.position - m_minSliderPosition.position).normalized;
		Vector2 p = position - (Vector2)m_minSliderPosition.position;
		
		Value = Vector2.Dot(dir, p) / ((Vector2)(m_maxSliderPosition.position - m_minSliderPosition.position)).magnitude;
	}
	
	protected void Update()
	{
		if (m_dragging && !HybridInput.Dragging)
		{
			m_dragging = false;
		}
		
		if (m_dragging)
		{
			Vector2 position = HybridInput.LastInputPosition;
			
			Vector2 u = (Vector2)m_maxSliderPosition.position - (Vector2)m_minSliderPosition.position;
			Vector2 v = position - (Vector2)m_minSliderPosition.position;
			
			// This is the same projection as in OnInputDown, written as cosine × |v| / |u|. A
			// point halfway along the line gives 0.5.
			Value = Vector2.Dot(u.normalized, v.normalized) * v.magnitude / u.magnitude;
		}
	}
}
