using UnityEngine;

public interface IProfileDependent
{
	/// <summary>
	/// Resets whatever in this object is dependent
	/// upon a specific profile. That is, if something's acquired/unlocked/visited etc, you want to
	/// call this when that profile is reset.
	/// </summary>
	void ProfileReset();
}
