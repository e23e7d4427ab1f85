using UnityEngine;

// Scrolls the main texture of this object's material: BgOffset is the current offset (not wrapped, the texture
// repeats), moved by m_bgScrollRate UV units a second.
[RequireComponent(typeof(Renderer))]
[AddComponentMenu("Sprite/UV Scroller")]
public class UVScroller : MonoBehaviour
{
	public Vector2 m_bgScrollRate;

	protected Vector2 m_bgOffset;

	public Vector2 BgOffset
	{
		get { return m_bgOffset; }
		set
		{
			m_bgOffset = value;
			renderer.material.mainTextureOffset = value;
		}
	}

	protected void Update()
	{
		if (m_bgScrollRate != Vector2.zero)
		{
			BgOffset = m_bgOffset + m_bgScrollRate * Time.deltaTime;
		}
	}
}
