using UnityEngine;

/// <summary>
/// Utility class so that I can create a 2D array in the inspector.
/// </summary>
[System.Serializable]
public class IntArray 
{
	public int[] Values;
}
