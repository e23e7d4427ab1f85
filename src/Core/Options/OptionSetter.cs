/*
 * Pairs a bool option with a value; Go writes that value into the option.
 */
using UnityEngine;

[System.Serializable]
public class OptionSetter
{
	public OptionBool m_bool;
	public bool m_value;

	public void Go()
	{
		if (m_bool != null)
		{
			m_bool.Value = m_value;
		}
	}

	public Option Relevant()
	{
		return m_bool;
	}
}
