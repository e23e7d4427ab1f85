using System;
using System.Collections.Generic;
using UnityEngine;

// One state of a MetaState: it holds while every condition holds.
[Serializable]
public class MetaStateInfo
{
	public string m_name = string.Empty;
	public StateVariableChecker[] m_conditions = new StateVariableChecker[0];
}

// Per-object state machine driven by state variables: State is the highest state whose conditions all hold (0
// if none). The IMetaStateControlled components in its subtree (up to a nested MetaState) keep one entry per state.
[AddComponentMenu("Game Building/Meta State")]
public class MetaState : MonoBehaviour, IStateListener
{
	public MetaStateInfo[] m_states = new MetaStateInfo[0];

	protected List<IMetaStateControlled> m_controlled;

	public int State
	{
		get;
		protected set;
	}

	public static MetaState FindController(Transform t)
	{
		for ( ; t != null; t = t.parent)
		{
			MetaState controller = t.GetComponent<MetaState>();
			if (controller)
			{
				return controller;
			}
		}

		return null;
	}

	// Makes links hold one entry per state, StateID = the state's index; new entries go through initNewLink.
	public void StandardSync<T>(IMetaStateControlled controlled, ref T[] links, Action<T> initNewLink = null) where T : class, IMetaStateLinked, new()
	{
		T[] synced = new T[Mathf.Max(1, m_states.Length)];
		for (int i = 0; i < synced.Length; ++i)
		{
			synced[i] = links != null && i < links.Length ? links[i] : null;
			if (synced[i] == null)
			{
				synced[i] = new T();
				if (initNewLink != null)
				{
					initNewLink(synced[i]);
				}
			}
			synced[i].StateID = i;
		}
		links = synced;
	}

	public void OnStateChange()
	{
		int previously = State;
		State = Evaluate();
		if (State != previously && m_controlled != null)
		{
			NotifyControlled();
		}
	}

	protected int Evaluate()
	{
		for (int i = m_states.Length - 1; i > 0; --i)
		{
			if (Array.TrueForAll(m_states[i].m_conditions, x => x.Check()))
			{
				return i;
			}
		}

		return 0;
	}

	protected void NotifyControlled()
	{
		foreach (IMetaStateControlled controlled in m_controlled.ToArray())
		{
			if ((UnityEngine.Object)controlled)
			{
				controlled.OnMetaStateChange();
			}
		}
	}

	protected void Awake()
	{
		State = Evaluate();
	}

	protected void Start()
	{
		foreach (MetaStateInfo info in m_states)
		{
			foreach (StateVariableChecker checker in info.m_conditions)
			{
				StateManager.Subscribe(checker.Relevant(), this);
			}
		}

		m_controlled = new List<IMetaStateControlled>();
		FindControlledObjects(transform);
		foreach (IMetaStateControlled controlled in m_controlled)
		{
			controlled.Controller = this;
			controlled.SyncToMetaState();
		}

		State = Evaluate();
		NotifyControlled();
	}

	protected void OnDestroy()
	{
		foreach (MetaStateInfo info in m_states)
		{
			foreach (StateVariableChecker checker in info.m_conditions)
			{
				StateManager.Unsubscribe(checker.Relevant(), this);
			}
		}
	}

	protected void FindControlledObjects(Transform t)
	{
		MetaState controller = t.GetComponent<MetaState>();
		if (controller && controller != this)
		{
			return;
		}

		foreach (Component c in t.GetComponents<Component>())
		{
			if (c is IMetaStateControlled)
			{
				m_controlled.Add((IMetaStateControlled)c);
			}
		}

		foreach (Transform child in t)
		{
			FindControlledObjects(child);
		}
	}
}
