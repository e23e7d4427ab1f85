using UnityEngine;

/// <summary>
/// Object that interfaces with command pattern. Will receive input events (up, down, drag) in priority order.
/// </summary>
public interface IManagedInput
{
	/// <summary>
	/// Determines the priority order numerically -- a higher numbered managed input will beat out an object that has a lower priority number. This is not an indication to the InputManager of where this should be in the queue, but simply a modifier.
	/// </summary>
	int Priority { get; }
	
	/// <summary>
	/// Whether or not this object wants to continue on in the prioritization queue. (If it doesn't or returns false from OnManagedInputUp, it will kill the event)
	/// </summary>
	bool WantsInput { get; }
	
	/// <summary>
	/// Whenever you take input, do what you need to do, and then return if you were successful or not, and then the next managed input will go.
	/// </summary>
	/// <returns>
	/// Return true if you used the input input
	/// </returns>
	bool OnManagedInputUp();
}
