/*
 * On input release, closes the open zoomup unless it is still transitioning.
 */
using UnityEngine;

[AddComponentMenu("Zoomup/ZoomupBlocker")]
public class ZoomupBlocker : MonoBehaviour
{
	protected void OnInputUp(Vector2 inputPosition)
	{
		if(Zoomup.Current != null && !Zoomup.Current.Transitioning)
		{
			Zoomup.Current.Close();
		}
	}
}
