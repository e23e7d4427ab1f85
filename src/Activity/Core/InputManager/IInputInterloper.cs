using UnityEngine;

public interface IInputInterloper
{
	/// <summary>
	/// Input up event -- intercepting, returns if you want to consume this event.
	/// </summary>
	bool InputUp(Vector2 inputPosition, GameObject hitObject);
	/// <summary>
	/// Input down event -- intercepting, returns if you want to consume this event.
	/// </summary>
	bool InputDown(Vector2 inputPosition, GameObject hitObject);
	/// <summary>
	/// Input drag event -- intercepting, returns if you want to consume this event.
	/// </summary>
	bool InputDrag(Vector2 inputPosition, GameObject hitObject);
}
