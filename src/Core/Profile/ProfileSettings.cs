/*
 * Reads the serialized multiple-profiles flag, default true, from the shared BuildSettings
 * instance.
 */
using UnityEngine;

public class ProfileSettings : BuildSettings<ProfileSettings>
{
	[SerializeField]
	protected bool m_allowMultipleProfiles = true;

	public static bool AllowMultipleProfiles
	{
		get
		{
			return Instance.m_allowMultipleProfiles;
		}
	}
}
