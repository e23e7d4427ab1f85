using UnityEngine;

[AddComponentMenu("")]
[RequireComponent(typeof(DontDestroyOnLoad))]
public class InteractTipManager : MonoBehaviour
{
	// NB: This non-serialized static reference is used in the main menu onloading event.
	// This is much better than calling FindObjectsOfType all over the place and not all
	// objects can be serialized and assigned in the inspector.
	protected static InteractTipManager m_instance;
		
	public GameObject[] m_interactIconPrefabs;
	
	public static GameObject SpawnIcon(InteractionType type)
	{
		return Instantiate(m_instance.m_interactIconPrefabs[(int)type], Vector3.zero, Quaternion.identity) as GameObject;
	}
	
	protected void Awake()
	{
		if (m_instance == null)
		{
			m_instance = this;
		}
		else
		{
			Debug.LogWarning("Tried to set up multiple InteractTipManagers", this);
		}
	}
}
