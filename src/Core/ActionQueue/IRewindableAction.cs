using UnityEngine;

public interface IRewindableAction
{
	// Undo the action; skipped tells whether it was skipped
	void Rewind(bool skipped);
}
