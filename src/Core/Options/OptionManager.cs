/*
 * Stacks option sets in three layers, indexed by the OptionLayer value. The setter that decides an
 * option is found by scanning backwards from the last layer and the last set in it. Adding or
 * replacing sets asks every option they touch to re-evaluate. Listeners are kept per option and
 * called by NotifySubscribers. Sets are remembered by name, so the Profile layer can be saved as
 * names and loaded back, with a fallback to Resources/OptionSets.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionManager : MonoBehaviour
{
	public const string kResourcesFolder = "OptionSets";

	/// <summary>
	/// Built lazily by Init, which Add, GetPrioritySetter and the profile methods call first.
	/// </summary>
	private static List<OptionSet>[] s_layers;
	private static Dictionary<string, OptionSet> s_known = new Dictionary<string, OptionSet>();
	private static Dictionary<Option, List<IOptionListener>> s_listeners = new Dictionary<Option, List<IOptionListener>>();

	public static void Add(OptionSet set, OptionLayer layer, bool replaceLayer)
	{
		Init();
		if (set == null)
		{
			return;
		}

		s_known[set.name] = set;
		List<OptionSet> sets = s_layers[(int)layer];
		List<OptionSet> affected = new List<OptionSet>();
		if (replaceLayer)
		{
			// Sets dropped by replacement are re-evaluated too, so their options fall back to
			// lower setters.
			affected.AddRange(sets);
			sets.Clear();
		}
		// Removing before adding moves an already present set to the end, which gives it the
		// highest priority in its layer.
		sets.Remove(set);
		sets.Add(set);
		affected.Add(set);
		ReEvaluate(affected);

		if (layer == OptionLayer.Profile && ProfileManager.CurrentProfile != null)
		{
			ProfileManager.CurrentProfile.SaveOptions();
		}
	}

	public static OptionSetter GetPrioritySetter(Option option)
	{
		Init();
		for (int layer = s_layers.Length - 1; layer >= 0; --layer)
		{
			List<OptionSet> sets = s_layers[layer];
			for (int i = sets.Count - 1; i >= 0; --i)
			{
				foreach (OptionSetter setter in sets[i].m_setters)
				{
					if (setter.Relevant() == option)
					{
						return setter;
					}
				}
			}
		}
		return null;
	}

	public static void Subscribe(Option option, IOptionListener listener)
	{
		if (option == null)
		{
			return;
		}

		List<IOptionListener> listeners;
		if (!s_listeners.TryGetValue(option, out listeners))
		{
			listeners = new List<IOptionListener>();
			s_listeners[option] = listeners;
		}
		if (!listeners.Contains(listener))
		{
			listeners.Add(listener);
		}
	}

	public static void Unsubscribe(Option option, IOptionListener listener)
	{
		List<IOptionListener> listeners;
		if (option != null && s_listeners.TryGetValue(option, out listeners))
		{
			listeners.Remove(listener);
		}
	}

	public static void NotifySubscribers(Option option)
	{
		List<IOptionListener> listeners;
		if (!s_listeners.TryGetValue(option, out listeners))
		{
			return;
		}

		foreach (IOptionListener listener in listeners.ToArray())
		{
			Object obj = listener as Object;
			// Destroyed Unity listeners are non-null references that compare equal to null, so
			// they are pruned. Iterating over a copy lets listeners unsubscribe during the call.
			if (!ReferenceEquals(obj, null) && obj == null)
			{
				listeners.Remove(listener);
				continue;
			}
			listener.OnOptionChange();
		}
	}

	internal static string[] ProfileSetNames()
	{
		Init();
		return s_layers[(int)OptionLayer.Profile].ConvertAll(set => set.name).ToArray();
	}

	internal static void LoadProfileSets(string[] names)
	{
		Init();
		List<OptionSet> sets = s_layers[(int)OptionLayer.Profile];
		// The old sets stay in affected so the options they set are re-evaluated after they are
		// dropped. Unknown names are logged and skipped.
		List<OptionSet> affected = new List<OptionSet>(sets);
		sets.Clear();
		foreach (string name in names)
		{
			OptionSet set = FindSet(name);
			if (set != null)
			{
				sets.Add(set);
				affected.Add(set);
			}
			else
			{
				Debug.LogWarning("Unknown option set " + name);
			}
		}
		ReEvaluate(affected);
	}

	private static OptionSet FindSet(string name)
	{
		OptionSet set;
		if (!s_known.TryGetValue(name, out set))
		{
			set = Resources.Load(kResourcesFolder + "/" + name, typeof(OptionSet)) as OptionSet;
		}
		return set;
	}

	protected void Awake()
	{
		Init();
	}

	private static void Init()
	{
		if (s_layers != null)
		{
			return;
		}

		// This is assigned before the Add calls below, which call Init again and return at once.
		s_layers = new List<OptionSet>[] { new List<OptionSet>(), new List<OptionSet>(), new List<OptionSet>() };
		foreach (OptionSet set in BuildLayerOptions.OptionSets)
		{
			Add(set, OptionLayer.Build, false);
		}

		if (OptionDebugSettings.UseDebugSettings)
		{
			foreach (ActiveOptionSet active in OptionDebugSettings.ActiveSets)
			{
				Add(active.m_set, active.m_layer, false);
			}
		}
	}

	private static void ReEvaluate(List<OptionSet> sets)
	{
		foreach (OptionSet set in sets)
		{
			foreach (OptionSetter setter in set.m_setters)
			{
				Option option = setter.Relevant();
				if (option != null)
				{
					option.ReEvaluate();
				}
			}
		}
	}
}
