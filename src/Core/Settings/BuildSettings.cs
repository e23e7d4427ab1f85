/*
 * Loads T's settings asset from Resources by class name, else a single cached default instance
 * created on first need.
 */
using UnityEngine;

public class BuildSettings<T> : ScriptableObject where T : BuildSettings<T>
{
	protected static T s_default;

	protected static T Instance
	{
		get
		{
			T asset = Resources.Load(typeof(T).Name, typeof(T)) as T;
			if(asset)
			{
				return asset;
			}

			if(!s_default)
			{
				s_default = ScriptableObject.CreateInstance<T>();
			}

			return s_default;
		}
	}
}
