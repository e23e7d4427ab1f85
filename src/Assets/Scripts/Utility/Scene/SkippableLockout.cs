/*
 * Keeps a scene-wide count of nested lockouts on a single instance. Add and Subtract change the
 * count, and only the 0→1 and 1→0 transitions notify the registered watchers, move the object
 * between the Default and IgnoreRaycast layers, and (on the way down) record the end time.
 * Watchers live in a static set, so they are kept independent of any instance.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("")]
public class SkippableLockout : MonoBehaviour
{
	private static SkippableLockout m_instance;
	private int m_count;
	private static HashSet<ILockoutWatcher> m_watchers = new HashSet<ILockoutWatcher>();

	public static float LastLockoutEndTime { get; private set; }
	
	public static bool Active
	{
		get
		{
			if(m_instance)
			{
				return m_instance.m_count > 0;
			}
			Debug.LogWarning("Skippable lockout instance does not exist");
			return false;
		}
	}

	public static int Count
	{
		get
		{
			if(m_instance)
			{
				return m_instance.m_count;
			}
			Debug.LogWarning("Skippable lockout instance does not exist");
			return 0;
		}
	}

	/// <summary>
	/// Unlike Subtract, this needs the instance to exist, and each call should be balanced by a
	/// Subtract.
	/// </summary>
	public static void Add()
	{
		m_instance.m_count++;
		Layer.SetLayerRecursive(m_instance.gameObject, Layer.Default);
		if (m_instance.m_count == 1)
			foreach (var watcher in m_watchers)
				watcher.OnLockoutEnable();
	}

	public static void Subtract()
	{
		if(!m_instance)
			return;

		m_instance.m_count--;

		if (m_instance.m_count == 0)
		{
			Layer.SetLayerRecursive(m_instance.gameObject, Layer.IgnoreRaycast);
			LastLockoutEndTime = Time.time;
			foreach (var watcher in m_watchers)
				watcher.OnLockoutDisable();
		}

		// Once below zero, the next Add only brings the count back to 0, so OnLockoutEnable does
		// not fire.
		if (m_instance.m_count < 0)
		{
			Debug.LogWarning("Skippable Lockout count dropped below 0");
		}
	}

	public static void RegisterWatcher(ILockoutWatcher watcher)
	{
		m_watchers.Add(watcher);
	}

	public static void DeregisterWatcher(ILockoutWatcher watcher)
	{
		m_watchers.Remove(watcher);
	}
		
	private void Awake()
	{
		if(m_instance != null)
		{
			Debug.LogWarning("Multiple Skippable Lockouts trying to set up");
			return;
		}

		m_instance = this;
	}
}
