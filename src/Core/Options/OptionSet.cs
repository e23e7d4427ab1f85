/*
 * Setters for options; when an option repeats, the first setter wins.
 */
using UnityEngine;

public class OptionSet : ScriptableObject
{
	public OptionSetter[] m_setters = new OptionSetter[0];
}
