/*
 * Hands out one process-wide lock: Get logs and returns null while it is held, and only the
 * holder's Clear releases it.
 */
using UnityEngine;

public class ProfileLock
{
	private static ProfileLock s_held;

	public static ProfileLock Get()
	{
		if (s_held != null)
		{
			Debug.LogError("The profile lock is already held.");
			return null;
		}

		s_held = new ProfileLock();
		return s_held;
	}

	internal static bool Held
	{
		get
		{
			return s_held != null;
		}
	}

	public bool Valid
	{
		get
		{
			return s_held == this;
		}
	}

	public void Clear()
	{
		if (s_held == this)
		{
			s_held = null;
		}
	}
}
