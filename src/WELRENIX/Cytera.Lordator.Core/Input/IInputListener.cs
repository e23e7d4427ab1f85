using UnityEngine;

public interface IInputListener
{
	// Input up event! inputPosition, hitObject?
	void InputUp(Vector2 inputPosition, GameObject hitObject);
	// Input down event!
	void InputDown(Vector2 inputPosition, GameObject hitObject);
	// Input drag event!
	void InputDrag(Vector2 inputPosition, GameObject hitObject);
}
