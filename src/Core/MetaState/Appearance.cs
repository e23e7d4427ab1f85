/*
 * Each Appearance keeps one AppearanceState per state of the MetaState above it, filled by
 * StandardSync. On each MetaState change it shows or hides every renderer below it, inactive ones
 * included. The change fades in a coroutine when the static CrossfadeTime is positive and the
 * object is active; otherwise it happens at once. m_change numbers the changes so that a running
 * fade stops when a newer one begins.
 */
using System.Collections;
using UnityEngine;

// How an Appearance shows in one state of its MetaState.
[System.Serializable]
public class AppearanceState : IMetaStateLinked
{
	public int msiID;
	public bool Visible = true;

	public int StateID
	{
		get
		{
			return msiID;
		}
		set
		{
			msiID = value;
		}
	}
}

// Shows or hides the renderers below it by MetaState; while CrossfadeTime is above zero a change fades them.
[AddComponentMenu("Game Building/Appearance")]
public class Appearance : MonoBehaviour, IMetaStateControlled
{
	public AppearanceState[] m_appearances = new AppearanceState[0];

	protected MetaState m_controller;
	protected int m_change;
	protected float[] m_alphas;

	public static float CrossfadeTime
	{
		get;
		set;
	}

	public MetaState Controller
	{
		get
		{
			// In the editor outside play mode, or once the cached controller is gone, the nearest
			// MetaState up the hierarchy is looked up again.
			if ((Application.isEditor && !Application.isPlaying) || !m_controller)
			{
				m_controller = MetaState.FindController(transform);
			}
			return m_controller;
		}
		set
		{
			m_controller = value;
		}
	}

	public static Appearance FindController(Transform t)
	{
		for ( ; t != null; t = t.parent)
		{
			Appearance appearance = t.GetComponent<Appearance>();
			if (appearance)
			{
				return appearance;
			}
		}

		return null;
	}

	public AppearanceState CurrentAppearance()
	{
		if (Controller == null || Controller.State >= m_appearances.Length)
		{
			// With no controller, or a state past the end of the array, a fresh entry is used, and
			// it is visible.
			return new AppearanceState();
		}
		return m_appearances[Controller.State];
	}

	public void SyncToMetaState()
	{
		if (Controller != null)
		{
			Controller.StandardSync(this, ref m_appearances);
		}
	}

	public void OnMetaStateChange()
	{
		float fadeTime = gameObject.activeInHierarchy ? CrossfadeTime : 0;
		IEnumerator show = Show(CurrentAppearance().Visible, fadeTime, ++m_change);
		if (fadeTime > 0)
		{
			StartCoroutine(show);
		}
		else
		{
			// With no fade the enumerator reaches no yield, so a single MoveNext runs it to the
			// end.
			show.MoveNext();
		}
	}

	// A newer change takes over an older fade, from the alphas the renderers had before it.
	protected IEnumerator Show(bool visible, float fadeTime, int change)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		if (fadeTime > 0 && (m_alphas != null || System.Array.Exists(renderers, r => r.enabled != visible)))
		{
			if (m_alphas == null)
			{
				// Alphas are captured only at the start of a fade chain, so an interrupting change
				// fades from the original alphas rather than from mid-fade ones.
				m_alphas = System.Array.ConvertAll(renderers, r => r.material.color.a);
			}
			for (float t = 0; t < fadeTime; t += Time.deltaTime)
			{
				for (int i = 0; i < renderers.Length; ++i)
				{
					// Example: with fadeTime 0.5, at t 0.25 the alpha is half the stored value,
					// whether fading in or out.
					SetAlpha(renderers[i], m_alphas[i] * (visible ? t / fadeTime : 1 - t / fadeTime));
					renderers[i].enabled = true;
				}
				yield return 0;
				if (change != m_change)
				{
					// m_alphas is left set so the newer change can restore it.
					yield break;
				}
			}
		}

		for (int i = 0; m_alphas != null && i < renderers.Length; ++i)
		{
			SetAlpha(renderers[i], m_alphas[i]);
		}
		m_alphas = null;
		foreach (Renderer r in renderers)
		{
			r.enabled = visible;
		}
	}

	protected static void SetAlpha(Renderer r, float alpha)
	{
		Color c = r.material.color;
		c.a = alpha;
		r.material.color = c;
	}
}
