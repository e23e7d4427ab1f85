using UnityEngine;

public interface IStateListener
{
	// Called whenever the state changes
	void OnStateChange();
}
