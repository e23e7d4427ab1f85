/*
 * Stores a bool array as a state variable and writes it as space-separated bool strings. Every
 * assignment through Value notifies StateManager subscribers. Deserialize reads back what
 * Serialize wrote, and an empty string means an empty array.
 */
using UnityEngine;
using System.Text;

public class StateBoolArray : StateVariable
{
	protected bool[] m_value = new bool[0];

	public bool[] Value
	{
		get
		{
			return m_value;
		}
		set
		{
			m_value = value;
			StateManager.NotifySubscribers(this);
		}
	}

	public override string Serialize()
	{
		StringBuilder sb = new StringBuilder();

		// Every item but the last is followed by a space, so { true, false } becomes "True False"
		// with no trailing separator.
		for(int i = 0; i < m_value.Length - 1; i++)
		{
			sb.Append(m_value[i]);
			sb.Append(' ');
		}

		if(m_value.Length > 0)
		{
			sb.Append(m_value[m_value.Length - 1].ToString());
		}

		return sb.ToString();
	}

	public override void Deserialize(string s)
	{
		if(s == string.Empty)
		{
			Value = new bool[0];
		}
		else
		{
			// Each token must be one that bool.Parse accepts; an empty string is handled first
			// because splitting it would give one empty token.
			string[] split = s.Split(' ');

			bool[] temp = new bool[split.Length];

			for(int i = 0; i < split.Length; i++)
			{
				temp[i] = bool.Parse(split[i]);
			}

			Value = temp;
		}
	}

	public override void Reset()
	{
		Value = new bool[0];
	}
}
