/*
 * An option set and the layer OptionManager adds it to.
 */
using UnityEngine;

[System.Serializable]
public class ActiveOptionSet
{
	public OptionSet m_set;
	public OptionLayer m_layer = OptionLayer.Global;
}
