/*
 * Subscribes to the state variables its checkers depend on and sets the NodeCompleteBadge: shown
 * when every check passes, hidden otherwise or when there are no checks. State changes animate the
 * badge, while the check in Start poses it directly; that check is skipped when the Node's
 * m_titleInitOnly is set.
 */
using UnityEngine;
using System;

[AddComponentMenu("Node/Node Complete")]
public class NodeComplete : MonoBehaviour, IStateListener
{
	public StateVariableChecker[] m_checks = new StateVariableChecker[0];

	public void OnStateChange()
	{
		CheckStatus(true);
	}
	
	protected void Start()
	{
		foreach (StateVariableChecker svc in m_checks)
		{
			StateManager.Subscribe(svc.Relevant(), this);
		}
		
		if (!GetComponent<Node>().m_titleInitOnly)
		{
			CheckStatus(false);
		}
	}
	
	protected void OnEnable()
	{
		foreach (StateVariableChecker svc in m_checks)
		{
			StateManager.Subscribe(svc.Relevant(), this);
		}
	}
	
	protected void Reset()
	{
		m_checks = new StateVariableChecker[0];
	}
	
	protected void OnDisable()
	{
		foreach (StateVariableChecker svc in m_checks)
		{
			StateManager.Unsubscribe(svc.Relevant(), this);
		}
	}
	
	protected void CheckStatus(bool animate)
	{
		// Empty checks are handled first, because TrueForAll on an empty array would return true
		// and show the badge.
		if (m_checks.Length == 0)
		{
			NodeCompleteBadge.Hide();
		}
		else if (Array.TrueForAll(m_checks, svc => svc.Check()))
		{
			if (animate)
			{
				NodeCompleteBadge.Animate();
			}
			else
			{
				NodeCompleteBadge.Show();
			}
		}
		else
		{
			NodeCompleteBadge.Hide();
		}
	}
}
