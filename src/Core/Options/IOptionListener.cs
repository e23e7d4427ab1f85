using UnityEngine;

public interface IOptionListener
{
	/// <summary>
	/// This function will be called whenever an option changes.
	/// Please set the following in it:
	/// GetComponent<AnimationController>().ForceAnimationStateToCurrentState();
	/// </summary>
	void OnOptionChange();
}
