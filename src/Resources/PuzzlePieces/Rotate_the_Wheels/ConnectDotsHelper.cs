/*
 * A hint sprite that fades in on a dot and then glides through queued dots in order, at m_speed
 * units per second. Enable clears the queue, MoveTo appends to it, and Update heads for the front
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Activity/Connect the Dots/Hint effect")]
public class ConnectDotsHelper : MonoBehaviour
{
	public SpriteUV 	m_uv;
	public float		m_speed;
	public float		m_fadeTime = 0.5f;
	
	protected List<ConnectDotsDot> m_moveQueue = new List<ConnectDotsDot>();
	
	public void Enable(ConnectDotsDot dot)
	{
		GetComponent<Sprite>().FadeToSpriteUV(m_uv, m_fadeTime);
		transform.position = dot.transform.position;
		m_moveQueue.Clear();
	}
	
	public void Disable()
	{
		GetComponent<Sprite>().SetSpriteUV(null);
	}
	
	public void MoveTo(ConnectDotsDot dot)
	{
		m_moveQueue.Add(dot);
	}
	
	public void Fade()
	{
		GetComponent<Sprite>().FadeToSpriteUV(null,m_fadeTime);
	}
	
	protected void Update()
	{
		if (m_moveQueue.Count > 0)
		{
			transform.position = Vector3.MoveTowards(transform.position, m_moveQueue[0].transform.position, m_speed * Time.deltaTime);
			// MoveTowards lands exactly on the target once it is within one frame's step, so the
			// dot is popped then and the next one starts the following frame.
			if (transform.position == m_moveQueue[0].transform.position)
			{
				m_moveQueue.RemoveAt(0);
			}
		}
	}
}
