using UnityEngine;

public enum HintMode
{
	/// <summary>
	/// User can skip, no hint available in this mode.
	/// </summary>
	SKIP,
	/// <summary>
	/// Hints are available, no skipping.
	/// </summary>
	CANTSKIP,
	/// <summary>
	/// Indicates that hints ARE available -- but skipping is not allowed until after a hint has been delivered. *No longer supported*
	/// </summary>
	HINT
}

// What mode should the hint system play things back in after the hint has been called?
public enum HintUsageMode
{
	/// <summary>
	/// Nothing may happen, no charge, just bypass.
	/// </summary>
	FREE,
	/// <summary>
	/// If there is a way to charge the player, do it, and then play the thing.
	/// </summary>
	CONSUME,
	/// <summary>
	/// If there is no hint to be available (that is, the parent system is being queried to see if it wants to take any action/intercept), return false.
	/// </summary>
	FALLTHROUGH
}

public interface IHintUser
{
	/// <summary>
	/// Tells when a hint is allowed, etc.
	/// </summary>
	/// <returns>The hint mode.</returns>
	HintMode GetHintMode();
	
	/// <summary>
	/// Offers what to do when a hint is requested. Return what mode to be in during possible playback.
	/// </summary>
	/// <returns></returns>
	HintUsageMode OnHintRequest();
}
