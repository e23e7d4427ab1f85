/*
 * Holds the named state variables, keyed by asset name, and the listeners of each. Variables enter
 * the table from the StateVariables resources folder on each lookup, or when subscribed or
 * changed. Changes reach listeners at once, or are queued while batching and sent when the
 * outermost batch ends. GetStateArray and LoadStateArray turn the table into sorted name=value
 * lines and back for UserProfile.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public static class StateManager
{
	public const string kCurrentLocationName = "current location";
	public const string kResourcesFolder = "StateVariables";

	private static Dictionary<string, StateVariable> s_vars = new Dictionary<string, StateVariable>();
	private static Dictionary<StateVariable, List<IStateListener>> s_listeners = new Dictionary<StateVariable, List<IStateListener>>();
	private static List<StateVariable> s_pending = new List<StateVariable>();
	private static int s_batching;

	public static void Subscribe(StateVariable variable, IStateListener listener)
	{
		if (variable == null)
		{
			return;
		}

		// Registering lets a variable outside the resources folder still be saved and found by
		// name.
		Register(variable);
		List<IStateListener> listeners;
		if (!s_listeners.TryGetValue(variable, out listeners))
		{
			listeners = new List<IStateListener>();
			s_listeners[variable] = listeners;
		}
		if (!listeners.Contains(listener))
		{
			listeners.Add(listener);
		}
	}

	public static void Unsubscribe(StateVariable variable, IStateListener listener)
	{
		List<IStateListener> listeners;
		if (variable != null && s_listeners.TryGetValue(variable, out listeners))
		{
			listeners.Remove(listener);
		}
	}

	public static void NotifySubscribers(StateVariable variable)
	{
		Register(variable);
		// While batching, a changed variable is queued once however often it changes.
		if (s_batching > 0)
		{
			if (!s_pending.Contains(variable))
			{
				s_pending.Add(variable);
			}
			return;
		}

		List<IStateListener> listeners;
		if (!s_listeners.TryGetValue(variable, out listeners))
		{
			return;
		}

		foreach (IStateListener listener in listeners.ToArray())
		{
			Object obj = listener as Object;
			// A destroyed Unity listener compares equal to null though the reference is not; it is
			// removed instead of called.
			if (!ReferenceEquals(obj, null) && obj == null)
			{
				listeners.Remove(listener);
				continue;
			}
			listener.OnStateChange();
		}
	}

	public static void StartBatching()
	{
		++s_batching;
	}

	public static void EndBatching()
	{
		// Calls at zero do nothing; only the call bringing the count back to zero sends the queue.
		if (s_batching == 0 || --s_batching > 0)
		{
			return;
		}

		while (s_pending.Count > 0)
		{
			StateVariable[] changed = s_pending.ToArray();
			s_pending.Clear();
			foreach (StateVariable variable in changed)
			{
				NotifySubscribers(variable);
			}
		}
	}

	public static StateString CurrentLocationVar()
	{
		StateString location = FindVariable(kCurrentLocationName) as StateString;
		if (location == null)
		{
			location = ScriptableObject.CreateInstance<StateString>();
			location.name = kCurrentLocationName;
			Register(location);
		}
		return location;
	}

	public static StateVariable FindVariable(string name)
	{
		Scan();
		StateVariable variable;
		s_vars.TryGetValue(name, out variable);
		return variable;
	}

	public static StateVariable[] AllVars()
	{
		Scan();
		StateVariable[] vars = new StateVariable[s_vars.Count];
		s_vars.Values.CopyTo(vars, 0);
		return vars;
	}

	public static string[] GetStateArray()
	{
		StateVariable[] vars = AllVars();
		// Ordinal sorting gives the same line order on every save.
		System.Array.Sort(vars, (a, b) => string.CompareOrdinal(a.name, b.name));
		string[] lines = new string[vars.Length];
		for (int i = 0; i < vars.Length; ++i)
		{
			lines[i] = vars[i].name + "=" + Escape(vars[i].Serialize());
		}
		return lines;
	}

	public static void LoadStateArray(string[] lines)
	{
		StartBatching();
		try
		{
			foreach (StateVariable variable in AllVars())
			{
				// Resetting first leaves variables missing from the lines at their defaults;
				// batching means listeners hear each change once, after every line is applied.
				variable.Reset();
			}

			foreach (string line in lines)
			{
				if (line.Length == 0)
				{
					continue;
				}

				int split = line.IndexOf('=');
				if (split < 0)
				{
					// This throw, like a failing Deserialize, reaches UserProfile.Load, which
					// marks the profile corrupted; the finally still sends queued changes. An
					// unknown name is only logged.
					throw new System.FormatException("Bad state line: " + line);
				}

				StateVariable variable = FindVariable(line.Substring(0, split));
				if (variable != null)
				{
					variable.Deserialize(Unescape(line.Substring(split + 1)));
				}
				else
				{
					Debug.LogWarning("Unknown state variable " + line.Substring(0, split));
				}
			}
		}
		finally
		{
			EndBatching();
		}
	}

	private static void Register(StateVariable variable)
	{
		if (!s_vars.ContainsKey(variable.name))
		{
			s_vars[variable.name] = variable;
		}
	}

	private static void Scan()
	{
		foreach (Object asset in Resources.LoadAll(kResourcesFolder, typeof(StateVariable)))
		{
			s_vars[asset.name] = (StateVariable)asset;
		}
	}

	private static string Escape(string s)
	{
		// Backslashes are doubled first so the later escapes stay distinct; line breaks must go
		// because each variable takes one line.
		return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r");
	}

	private static string Unescape(string s)
	{
		StringBuilder sb = new StringBuilder(s.Length);
		for (int i = 0; i < s.Length; ++i)
		{
			char c = s[i];
			// A backslash before any other character yields that character; a trailing lone
			// backslash is kept.
			if (c == '\\' && i + 1 < s.Length)
			{
				c = s[++i];
				c = c == 'n' ? '\n' : c == 'r' ? '\r' : c;
			}
			sb.Append(c);
		}
		return sb.ToString();
	}
}
