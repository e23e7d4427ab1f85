using UnityEngine;

// An inventory item definition. How many the player holds follows from state variables: each true enabler adds
// one and each true disabler takes one away; int enablers/disablers add/take their value. Seekers say how many
// the player is looking for (the tray shows the item as "to find" until that many are held).
public class InventoryItem : ScriptableObject
{
	public string m_name;
	public string m_seekName;
	public SpriteUV m_icon;

	public StateBool[] m_enablers = new StateBool[0];
	public StateBool[] m_disablers = new StateBool[0];
	public StateBool[] m_seekers = new StateBool[0];
	public StateInt[] m_intEnablers = new StateInt[0];
	public StateInt[] m_intDisablers = new StateInt[0];
	public StateInt[] m_intSeekers = new StateInt[0];

	public int Quantity
	{
		get
		{
			return Mathf.Max(0, Count(m_enablers) - Count(m_disablers) + Count(m_intEnablers) - Count(m_intDisablers));
		}
	}

	public int Seeking
	{
		get
		{
			return Count(m_seekers) + Count(m_intSeekers);
		}
	}

	// How many of this item the given variable accounts for (the units a pickup setting it brings in).
	public int VarQuantityEffect(StateVariable variable)
	{
		int effect = 0;
		foreach (StateBool b in m_enablers)
		{
			effect += b == variable ? 1 : 0;
		}
		foreach (StateBool b in m_disablers)
		{
			effect -= b == variable ? 1 : 0;
		}
		foreach (StateInt i in m_intEnablers)
		{
			effect += i == variable ? i.Value : 0;
		}
		foreach (StateInt i in m_intDisablers)
		{
			effect -= i == variable ? i.Value : 0;
		}
		return effect;
	}

	static int Count(StateBool[] vars)
	{
		int count = 0;
		foreach (StateBool b in vars)
		{
			count += b != null && b.Value ? 1 : 0;
		}
		return count;
	}

	static int Count(StateInt[] vars)
	{
		int count = 0;
		foreach (StateInt i in vars)
		{
			count += i != null ? i.Value : 0;
		}
		return count;
	}
}
