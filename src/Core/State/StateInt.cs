/*
 * A saved integer game state written with invariant digits; only a real change notifies
 * subscribers, bad text throws when parsed, and Reset sets zero.
 */
using UnityEngine;
using System.Globalization;

public class StateInt : StateVariable
{
	protected int m_value;

	public int Value
	{
		get
		{
			return m_value;
		}
		set
		{
			if (m_value != value)
			{
				m_value = value;
				StateManager.NotifySubscribers(this);
			}
		}
	}

	public override string Serialize()
	{
		return m_value.ToString(CultureInfo.InvariantCulture);
	}

	public override void Deserialize(string s)
	{
		Value = int.Parse(s, CultureInfo.InvariantCulture);
	}

	public override void Reset()
	{
		Value = 0;
	}
}
