using UnityEngine;

public interface IOptionControlled
{
	/// <summary>
	/// This function will be called whenever an option changes.
	/// Please set the following in it:
	/// GetComponent<AnimationController>().ForceAnimationStateToCurrentState();
	/// </summary>
	void OnOptionChange();
}
