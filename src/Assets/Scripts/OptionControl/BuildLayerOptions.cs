/*
 * Build settings asset exposing the option sets configured for the build.
 */
using UnityEngine;

public class BuildLayerOptions :
	BuildSettings<BuildLayerOptions>
{
	[SerializeField]
	protected OptionSet[] m_sets = new OptionSet[0];

	public static OptionSet[] OptionSets
	{
		get
		{
			return Instance.m_sets;
		}
	}
}
