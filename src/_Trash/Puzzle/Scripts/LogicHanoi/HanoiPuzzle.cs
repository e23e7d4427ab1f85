/*
 * A Towers-of-Hanoi style puzzle that saves piece positions in m_stateString as two digits per
 * piece: its tower index, then its slot. Start links the pieces, subscribes to m_activeVar and
 * restores the saved layout. CheckCompleted saves and completes once every tower is Complete. Skip
 * loads a layout built from each piece's type and ordering.
 */
using UnityEngine;
using System;

// very basic state saving, each piece stores the slot its in

public class HanoiPuzzle : Puzzle, IStateListener
{
	[SerializeField] protected HanoiTower[] m_towers;
	[SerializeField] protected HanoiPiece[] m_pieces;
	[SerializeField] protected StateString m_stateString;
	[SerializeField] protected StateBool m_completeVar;
	[SerializeField] protected StateBool m_activeVar;

	// working
	public override bool CanBeActive
	{
		get
		{
			return base.CanBeActive && (m_activeVar == null || m_activeVar.Value) && !m_completeVar.Value;
		}
	}

	public void CheckCompleted()
	{
		SaveState();
		if(Array.TrueForAll(m_towers, x => x.Complete))
		{
			StartCoroutine(OnCompleted());
		}
	}

	public override void Skip()
	{
		m_stateString.Value = CompleteString();
		LoadState();
		base.Skip();
	}

	public void SaveState()
	{
		m_stateString.Value = StateString();
		ProfileManager.CurrentProfile.Save();
	}

	public void LoadState()
	{
		// With no saved string, each piece keeps its scene-set tower and slot, and is only
		// registered in that tower's contents.
		if (m_stateString.Value == string.Empty)
		{
			foreach(var x in m_pieces)
			{
				x.m_currentTower.m_contents[x.m_currentSlot] = x;
			}
			return;
		}

		int index = 0;
		for (int i = 0; i < m_pieces.Length; ++i)
		{
			// Each index is read from one character; e.g. "0120" puts piece 0 in tower 0 slot 1
			// and piece 1 in tower 2 slot 0.
			m_pieces[i].m_currentTower = m_towers[int.Parse(m_stateString.Value.Substring(index++, 1))];
			m_pieces[i].m_currentSlot = int.Parse(m_stateString.Value.Substring(index++, 1));
			m_pieces[i].m_currentTower.m_contents[m_pieces[i].m_currentSlot] = m_pieces[i];
			m_pieces[i].transform.position = m_pieces[i].m_currentTower.m_anchorPoints[m_pieces[i].m_currentSlot].transform.position;
		}
	}

	public HanoiTower ClosestTower(Vector3 pos)
	{
		HanoiTower closestTower = m_towers[0];
		float closestDistance = Vector3.Distance(pos, closestTower.transform.position);

		for (int i = 1; i < m_towers.Length; ++i)
		{
			float dist = Vector3.Distance(pos, m_towers[i].transform.position);
			if (dist < closestDistance)
			{
				closestTower = m_towers[i];
				closestDistance = dist;
			}
		}

		return closestTower;
	}

	// callbacks
	protected override void Start()
	{
		foreach(var x in m_pieces)
		{
			x.ParentPuzzle = this;
		}
		base.Start();
		StateManager.Subscribe(m_activeVar, this);
		OnStateChange();
		LoadState();
	}

	protected void OnDestroy()
	{
		StateManager.Unsubscribe(m_activeVar, this);
	}

	public void OnStateChange()
	{
		if(CanBeActive)
		{
			if(!Active)
			{
				Active = true;
			}
		}
		else
		{
			Active = false;
		}
	}

	protected override void Update()
	{
		foreach(var x in m_pieces)
		{
			// Pieces go to the ignore-raycast layer whenever the puzzle can't be active, so
			// raycasts skip them.
			x.gameObject.layer = CanBeActive ? Layer.Default : Layer.IgnoreRaycast;
		}
		base.Update();
	}

	protected string CompleteString()
	{
		string res = string.Empty;
		for (int i = 0; i < m_pieces.Length; ++i)
		{
			// Here m_type stands for the tower index and m_ordering for the slot of the solved
			// layout.
			res += m_pieces[i].m_type.ToString() + m_pieces[i].m_ordering.ToString();
		}
		return res;
	}

	protected string StateString()
	{
		string res = string.Empty;
		for (int i = 0; i < m_pieces.Length; ++i)
		{
			res += TowerIndex(m_pieces[i].m_currentTower).ToString() + m_pieces[i].m_currentSlot.ToString();
		}
		return res;
	}
	
	protected int TowerIndex(HanoiTower t)
	{
		for (int i = 0; i < m_towers.Length; ++i)
		{
			if (m_towers[i] == t)
			{
				return i;
			}
		}
		// A tower not found in m_towers is saved as index 0.
		return 0;
	}
}
