using UnityEngine;

// Marks a hidden-object scene; the cheat collects every object in it by setting their found vars.
[AddComponentMenu("")]
public class HiddenObjectScene : MonoBehaviour
{
	protected static HiddenObjectScene s_instance;

	[SerializeField]
	protected StateBool[] m_objectVars = new StateBool[0];

	public static bool InHiddenObjectScene()
	{
		return s_instance != null;
	}

	public static void GetAllObjects()
	{
		StateManager.StartBatching();
		foreach (StateBool v in s_instance.m_objectVars)
		{
			v.Value = true;
		}
		StateManager.EndBatching();
	}

	protected void Awake()
	{
		s_instance = this;
	}

	protected void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}
}
