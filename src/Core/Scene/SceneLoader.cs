/*
 * Runs scene changes on one object kept across loads, so its coroutine outlives the level change
 * it starts. m_loading and m_loadTime let a second request reuse the running fade's timing.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("")]
public class SceneLoader : MonoBehaviour
{
	protected static SceneLoader s_instance;

	protected bool m_loading;
	protected float m_loadTime;

	public static float LoadSceneThroughBlack(string sceneName)
	{
		return Load(sceneName, false);
	}

	public static float LoadSceneThroughWhite(string sceneName)
	{
		return Load(sceneName, true);
	}

	// Fades out, loads the scene and fades back in; returns the seconds until the load. A load asked for while
	// another is under way joins it.
	protected static float Load(string sceneName, bool white)
	{
		if (s_instance == null)
		{
			// Awake runs during AddComponent, so s_instance is set by the next line.
			new GameObject("SceneLoader", typeof(SceneLoader));
		}
		if (!s_instance.m_loading)
		{
			float fadeTime = white ? FullscreenFader.s_whiteFadingTime : FullscreenFader.s_blackFadingTime;
			s_instance.m_loading = true;
			s_instance.m_loadTime = Time.time + fadeTime;
			s_instance.StartCoroutine(s_instance.LoadThroughFade(sceneName, white, fadeTime));
		}
		// E.g. a 1 s fade begun at time 10 and asked for again at 10.4 returns 0.6.
		return Mathf.Max(0.0f, s_instance.m_loadTime - Time.time);
	}

	protected IEnumerator LoadThroughFade(string sceneName, bool white, float fadeTime)
	{
		Coroutine fade = white ? FullscreenFader.FadeToWhite() : FullscreenFader.FadeToBlack();
		if (fade != null)
		{
			yield return fade;
		}
		else
		{
			yield return new WaitForSeconds(fadeTime);
		}
		// Cleared before loading so a request from the new scene starts its own fade.
		m_loading = false;
		Application.LoadLevel(sceneName);
		yield return 1;
		if (white)
		{
			FullscreenFader.FadeFromWhite();
		}
		else
		{
			FullscreenFader.FadeFromBlack();
		}
	}

	protected void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
