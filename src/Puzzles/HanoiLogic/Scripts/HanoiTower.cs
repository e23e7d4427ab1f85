/*
 * Holds pieces in slots that match its anchor points. The tower is complete when every slot holds
 * a piece of the tower's type whose ordering equals the slot index. AddPiece only chooses the
 * nearest anchor and records it on the piece. The caller writes the piece into m_contents.
 */
using UnityEngine;

// hanoi tower

public class HanoiTower : MonoBehaviour
{
	// public
	public int m_type;
	public HanoiPiece[] m_contents;
	public GameObject[] m_anchorPoints = new GameObject[0];  // need a GameObject because need to move shadows too

	public void Awake()
	{
		// Anchors must be assigned before Awake, since they fix the number of slots.
		m_contents = new HanoiPiece[m_anchorPoints.Length];
		Clear();
	}

	public bool Complete
	{
		get
		{
			if (m_type < 0) return true; // negative type is distractor tower

			for (int i = 0; i < m_contents.Length; ++i)
			{
				// Slot 1 must hold the piece with ordering 1. An empty slot also fails.
				if (m_contents[i] == null || m_contents[i].m_type != m_type || m_contents[i].m_ordering != i)
				{
					return false;
				}
			}

			return true;
		}
	}

	public void Clear()
	{
		for (int i = 0; i < m_contents.Length; ++i)
		{
			m_contents[i] = null;
		}
	}

	public bool AddPiece(HanoiPiece p)
	{
		float closest = Vector3.Distance(p.transform.position, m_anchorPoints[0].transform.position);
		int closestIndex = 0;
		for (int i = 1; i < m_contents.Length; ++i)
		{
			float dist = Vector3.Distance(p.transform.position, m_anchorPoints[i].transform.position);
			if (dist < closest)
			{
				closest = dist;
				closestIndex = i;
			}
		}
		// If the nearest anchor is taken, the add fails. No other free slot is tried.
		if (m_contents[closestIndex] == null)
		{
			p.m_currentSlot = closestIndex;
			return true;
		}

		return false;
	}

	public void RemovePiece(HanoiPiece p)
	{
		for (int i = 0; i < m_contents.Length; ++i)
		{
			if (m_contents[i] == p)
			{
				m_contents[i] = null;
				return;
			}
		}
	}
}
