using UnityEngine;

// Shows the held inventory item's icon at the pointer.
[RequireComponent(typeof(Sprite))]
[AddComponentMenu("GUI/Inventory/Cursor Follower")]
public class CursorFollower : MonoBehaviour
{
	public void SetSpriteUV(SpriteUV uv)
	{
		GetComponent<Sprite>().SetSpriteUV(uv);
	}

	public void UpdatePosition()
	{
		Vector2 p = HybridInput.LastInputPosition;
		transform.position = new Vector3(p.x, p.y, transform.position.z);
	}

	void LateUpdate()
	{
		UpdatePosition();
	}
}
