/*
 * While the input is held or dragged, the linked scrollbar's value rises by m_rate per second.
 */
using UnityEngine;

[AddComponentMenu("GUI/Scrollbar Arrow")]
public class ScrollbarArrow : MonoBehaviour 
{
	public Scrollbar m_scrollbar;
	public float m_rate = 0.6f;
	
	protected void OnInputDown()
	{
		m_scrollbar.Value += m_rate * Time.deltaTime;
	}
	
	protected void OnInputDrag()
	{
		OnInputDown();
	}
}
