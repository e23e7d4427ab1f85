using UnityEngine;

// Keeps its object alive across level loads (the managers instantiated once from the init prefab folders).
[AddComponentMenu("Utility/Dont Destroy On Load")]
public class DontDestroyOnLoad : MonoBehaviour
{
	protected void Awake()
	{
		Object.DontDestroyOnLoad(gameObject);
	}
}
