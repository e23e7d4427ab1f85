using UnityEngine;

// Marks a detail-placement scene; the cheat places every detail in it by setting their placed vars.
[AddComponentMenu("")]
public class DetailPlacementScene : MonoBehaviour
{
	protected static DetailPlacementScene s_instance;

	[SerializeField]
	protected StateBool[] m_placedVars = new StateBool[0];

	public static bool InDetailPlacementScene
	{
		get { return s_instance != null; }
	}

	public static void PlaceAllDetails()
	{
		StateManager.StartBatching();
		foreach (StateBool v in s_instance.m_placedVars)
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
