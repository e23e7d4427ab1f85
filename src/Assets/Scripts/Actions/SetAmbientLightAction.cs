/*
 * Sets the scene's global ambient light colour at once and finishes in the same frame.
 */
using UnityEngine;
using System.Collections;

public class SetAmbientLightAction : Action
{
	public override string ActionName
	{ get { return "Set Ambient Light"; } }
	
	public Color m_color;
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		RenderSettings.ambientLight = m_color;
		yield break;
	}
}
