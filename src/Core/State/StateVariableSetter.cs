/*
 * Applies a configured change: the bool becomes true only for SetTrue, and the int is either
 * incremented by m_intValue or set to it.
 */
using UnityEngine;

[System.Serializable]
public class StateVariableSetter
{
	public StateBool m_bool;
	public SetBoolMode m_boolMode;
	public StateInt m_int;
	public SetIntMode m_intMode;
	public int m_intValue;

	public void Go()
	{
		if (m_bool != null)
		{
			m_bool.Value = m_boolMode == SetBoolMode.SetTrue;
		}

		if (m_int != null)
		{
			m_int.Value = m_intMode == SetIntMode.Increment ? m_int.Value + m_intValue : m_intValue;
		}
	}
}
