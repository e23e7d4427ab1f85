using UnityEngine;
using System.Collections;

/*
 * Define render order of two otherwise identical objects
*/

[AddComponentMenu("Utilities/Set Render Queue")]
public class SetRenderQueue : MonoBehaviour
{
	/*
	 * The render queue of this object
	*/
	[SerializeField]
	private int m_renderDepth = 0;

	private void Awake()
	{
		renderer.material.renderQueue = m_renderDepth;
	}
}
