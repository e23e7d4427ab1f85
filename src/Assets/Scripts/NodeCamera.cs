/*
 * Publishes this object's camera as NodeCamera.Current from Awake until disable, and sets its
 * aspect to the normal aspect when the screen is not letterboxed.
 */
using UnityEngine;

[AddComponentMenu("Node/NodeCamera")]
public class NodeCamera : MonoBehaviour
{
	public static Camera Current
	{
		get;
		private set;
	}

	protected void Awake()
	{
		Current = camera;

		// temporary fix until we restructure the scene inspectors
		if (SystemInfox.IsD3D)
		{
			transform.Translate(new Vector3(0.5f, -0.5f, 0));
		}

		if (!Screenx.ScreenLetterboxed)
		{
			Current.aspect = Screenx.NormalAspect;
		}
	}

	protected void OnDisable()
	{
		Current = null;
	}
}
