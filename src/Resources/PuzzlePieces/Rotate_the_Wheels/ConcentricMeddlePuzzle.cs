/*
 * Coordinates the wheels. It registers itself as each wheel's owner and as the item catcher's
 * user, and it stays active only while zoomed in. It declares the puzzle solved when all wheels
 * sit the same number of steps from their goals, then turns them onto their goals before the base
 * completion runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Activity/Concentric Meddle/Puzzle")]
public class ConcentricMeddlePuzzle : Puzzle, ICaughtItemUser
{
	public ConcentricMeddle[] m_meddles;
	public InventoryItem m_requiredItem;
	public ActionQueue m_itemPlacedActionQueue;
	public ItemCatcher m_itemCatcher;
	
	public override bool CanBeActive
	{
		get { return base.CanBeActive && (GetComponent<MetaState>().State == Level.States.ZoomedIn); }
	}
	
	public void CheckCompleted()
	{
		if (!CanBeActive)
		{ return; }
		
		// Solved means equal offsets, not zero offsets: the wheels only need to line up with each
		// other, and OnCompleted then rotates them onto the goals.
		for (int i = 1; i < m_meddles.Length; i++)
		{
			if (m_meddles[i].GoalOffset != m_meddles[0].GoalOffset)
			{ return; }
		}
		
		StartCoroutine(OnCompleted());
	}
	
	public override void Skip()
	{
		StartCoroutine(OnCompleted());
	}
	
	public bool ItemUsed(InventoryItem item)
	{
		if (item == m_requiredItem)
		{
			m_itemPlacedActionQueue.StartActionQueue();
			CheckCompleted();
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public List<InventoryItem> DesiredItems()
	{
		var l_list = new List<InventoryItem>();
		
		l_list.Add(m_requiredItem);
		
		return l_list;
	}
	
	protected void Awake()
	{
		foreach (ConcentricMeddle meddle in m_meddles)
		{
			meddle.Owner = this;
		}
		
		m_itemCatcher.User = this;
	}
	
	protected override void Update()
	{
		if (GetComponent<MetaState>().State == Level.States.ZoomedIn)
		{
			Active = true;
		}
		else
		{
			Active = false;
		}
		base.Update();
	}
	
	protected override IEnumerator OnCompleted()
	{
		SkippableLockout.Add();
		
		yield return new WaitForSeconds(0.3f);
		
		Coroutine[] coroutines = new Coroutine[m_meddles.Length];
		// All wheel coroutines start first so the wheels turn together; yielding each in turn then
		// waits for the slowest.
		for (int i = 0; i < m_meddles.Length; i++)
		{
			coroutines[i] = m_meddles[i].SmoothStepToGoal();
		}
		
		foreach (Coroutine c in coroutines)
		{
			yield return c;
		}
		
		yield return new WaitForSeconds(0.3f);
		
		SkippableLockout.Subtract();
		
		StartCoroutine(base.OnCompleted());
	}
}
