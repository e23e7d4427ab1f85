/*
 * Enables or disables a subtree based on option checks. On Start it subscribes to each checker's
 * relevant options, collects IOptionControlled components below it, then evaluates. Enabled holds
 * only while every checker passes, and controlled components are told only when it flips.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Game Building/Option Controlled")]
public class OptionControlled :
	MonoBehaviour,
	IOptionListener
{
	public OptionChecker[] m_checkers = new OptionChecker[0];

	protected List<IOptionControlled> m_controlled;

	public static OptionControlled FindController(Transform t)
	{
		for ( ; t != null; t = t.parent )
		{
			OptionControlled controlled = t.GetComponent<OptionControlled>();
			if (controlled)
			{
				return controlled;
			}
		}

		return null;
	}

	public bool Enabled
	{
		get;
		protected set;
	}

	public void OnOptionChange()
	{
		bool previously = Enabled;

		// TrueForAll over an empty array is true, so a controller with no checkers is enabled.
		Enabled = System.Array.TrueForAll(m_checkers, x => x.Check());

		if (Enabled != previously)
		{
			foreach (IOptionControlled controlled in m_controlled)
			{
				controlled.OnOptionChange();
			}
		}
	}

	protected void Start()
	{
		for (int i = 0; i < m_checkers.Length; ++i)
		{
			OptionManager.Subscribe(m_checkers[i].Relevant(), this);
		}

		FindControlled();

		// Must follow FindControlled, which fills m_controlled. Since Enabled starts false, this
		// first pass notifies only if all checks pass.
		OnOptionChange();
	}

	protected virtual void OnDestroy()
	{
		for (int i = 0; i < m_checkers.Length; ++i)
		{
			OptionManager.Unsubscribe(m_checkers[i].Relevant(), this);
		}
	}

	protected void FindControlled()
	{
		m_controlled = new List<IOptionControlled>();

		FindControlledObjects(transform);
	}

	protected void FindControlledObjects(Transform t)
	{
		OptionControlled controlled = t.GetComponent<OptionControlled>();

		// A nested controller's object and its whole subtree are left to that controller.
		if (controlled && controlled != this)
		{
			return;
		}

		Component[] components = t.GetComponents<Component>();
		foreach (Component c in components)
		{
			if (c is IOptionControlled)
			{
				m_controlled.Add(c as IOptionControlled);
			}
		}

		foreach (Transform child in t)
		{
			FindControlledObjects(child);
		}
	}
}
