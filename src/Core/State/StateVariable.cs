/*
 * Saved game state asset with a text round trip and reset.
 */
using UnityEngine;

public abstract class StateVariable : ScriptableObject
{
	public abstract string Serialize();

	public abstract void Deserialize(string s);

	public abstract void Reset();
}
