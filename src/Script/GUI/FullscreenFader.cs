using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
[RequireComponent(typeof(MeshRenderer))]
public class FullscreenFader : MonoBehaviour
{    
	public const float s_blackFadingTime = 0.4f; //time to fade in / out 
	public const float s_whiteFadingTime = 0.4f; //time to fade in / out 
	
	// NB: This non-serialized static reference is used in the main menu onloading event.
	// This is much better than calling FindObjectsOfType all over the place and not all
	// objects can be serialized and assigned in the inspector.
	protected static FullscreenFader s_instance;
	
	protected int m_currentCoroutineId;
	
	
	public static bool Visible { get { 
		if (s_instance == null) {
			Debug.LogError("FullscreenFader has no instance.");
			return false;
		}
		return s_instance.renderer.enabled; } }

	
	public static Coroutine FadeToBlack()
	{
		if (s_instance == null) {
			Debug.LogError("FullscreenFader has no instance.");
			return null; }
		return s_instance.StartCoroutine(s_instance.Fade(1.0f, s_blackFadingTime, Color.black));
	}
	
	public static Coroutine FadeFromBlack()
	{
		if (s_instance == null) {
			Debug.LogError("FullscreenFader has no instance.");
			return null; }
		return s_instance.StartCoroutine(s_instance.Fade(0.0f, s_blackFadingTime, Color.black));
	}
	
	public static Coroutine FadeToWhite()
	{
		if (s_instance == null) {
			Debug.LogError("FullscreenFader has no instance.");
			return null; }
		return s_instance.StartCoroutine(s_instance.Fade(1.0f, s_whiteFadingTime, Color.white));
	}
	
	public static Coroutine FadeFromWhite()
	{
		if (s_instance == null) {
			Debug.LogError("FullscreenFader has no instance.");
			return null; }
		return s_instance.StartCoroutine(s_instance.Fade(0.0f, 1.0f, Color.white));
	}
	
	public static Coroutine FadeCustom(float endAlpha, float duration, Color colour)
	{
		if (s_instance == null) {
			Debug.LogError("FullscreenFader has no instance.");
			return null; }
		return s_instance.StartCoroutine(s_instance.Fade(endAlpha, duration, colour));
	}
	
	
	protected int GetNewCoroutineID() { return m_currentCoroutineId += 1; }
	protected int CurrentCoroutineID { get { return m_currentCoroutineId; } }

	
	protected void Awake()
	{
		if (s_instance != null)
		{
			Debug.LogWarning("Multiple instances of FullscreenFader.");
			return;
		}
		
		s_instance = this;
		
		// We want this to persist or else we need to reassign it all over again
		// every time we load the menu scene again after either reloading the game
		// scene or going back to the start scene.
		DontDestroyOnLoad(renderer.material);
		
		renderer.material.color = Color.clear;
		renderer.enabled = false;
	}


	protected IEnumerator Fade(float destAlpha, float overTime, Color destColour)
	{			
		int id = GetNewCoroutineID();
		
		renderer.enabled = true;

		// Attempt a fade "through" the previous screen tone, rather than just black or
		// white. Does not work if we were fading to complete transparency.
		Color startColor = renderer.material.color;
		Color endColor = destColour;
		if (startColor.a == 0.0f)
		{
			startColor = endColor;
			startColor.a = 0.0f;
		}
		
		endColor.a = destAlpha;

		for (float t = 0; t < overTime; )
		{
			renderer.material.color = Color.Lerp(startColor, endColor, Mathf.SmoothStep(0.0f, 1.0f, t / overTime));

			yield return 1;
			
			// If another Coroutine has been spawned then leave death to that one.
			if (id != CurrentCoroutineID) yield break;
			
			t += Time.smoothDeltaTime;
		}

		renderer.material.color = endColor;
		
		if (destAlpha == 0.0f)
		{
			renderer.enabled = false;
		}
		
		yield break;
	}
}
