/*
 * Triggers a skip through SkipManager when it receives an input-up event.
 */
using UnityEngine;

[AddComponentMenu("GUI/Skip Button (Simple)")]
public class SimpleSkipButton : MonoBehaviour
{	
	public void OnInputUp()
	{
		SkipManager.TriggerSkip();
	}
}
