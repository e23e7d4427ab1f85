/*
 * Holds while m_bool is true, false when unset; Relevant gives the variable to watch.
 */
using UnityEngine;

[System.Serializable]
public class StateVariableChecker
{
	public StateBool m_bool;

	public bool Check()
	{
		if (m_bool != null)
		{
			return m_bool.Value;
		}

		return false;
	}

	public StateVariable Relevant()
	{
		return m_bool;
	}
}
