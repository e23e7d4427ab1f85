using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class PopupMessageDisplay : MonoBehaviour
{	
	// NB: This non-serialized static reference is used in the main menu onloading event.
	// This is much better than calling FindObjectsOfType all over the place and not all
	// objects can be serialized and assigned in the inspector.
	protected static PopupMessageDisplay s_instance;
	
	public delegate void OnMessageCleared();
	
	protected int m_currentCoroutineId;
	
	protected bool m_showing;
	protected bool m_dismissable;
	protected bool m_dismissed;
	
	public OnGUITextImage text;
		
	public Sprite m_backdropSprite;
	public SpriteUV m_backdropSpriteUV;
	
	public TextMesh m_continueText;
	
	public ParticleEmitter[] m_emitters;
	
	// Used when no style is passed to ShowMessage.
	public PopupMessageStyle m_defaultStyle;
	

	public static void ShowMessage(PopupMessage pm, PopupMessageStyle style = null)
	{
		ShowMessage(pm, style, null);
	}
	
	public static void ShowMessage(PopupMessage pm, PopupMessageStyle style, OnMessageCleared callback)
	{
		// The style is applied only when no popup is showing, so a refused second message cannot
		// restyle the visible one.
		if (!s_instance.m_showing) s_instance.SetStyle(style);
		s_instance._ShowMessage(pm, callback);
	}
	
	public static void Clear()
	{
		s_instance._Clear();
	}
	
	public static bool IsOpen
	{
		get
		{
			// NB: This may need to be bounded by the opening and closing durations for
			// more precise detection, but the issue is the message is still in layer 0
			// after it has been dismissed, so you won't be able to show a new message
			// while the old one is still closing. Related issue: "real" layer is not
			// reset until the opening coroutine is complete, even if the popup is
			// dismissed.
			return s_instance.gameObject.layer == Layer.Default;
		}
	}
	
	/// <summary>
	/// Each message run takes a new ID; an older coroutine that ends after a newer run has started
	/// skips the teardown and its callback.
	/// </summary>
	protected int GetNewCoroutineID() { return m_currentCoroutineId += 1; }
	protected int CurrentCoroutineID{ get { return m_currentCoroutineId; } }
	
	
	protected virtual void SetStyle(PopupMessageStyle style)
	{
		// If no style is passed in, fall back to default
		if (style == null)
		{
			// With no default style, the previous style stays in place.
			if (m_defaultStyle == null) return;
			style = m_defaultStyle;
		}
		
		if (style != null)
		{
			m_backdropSpriteUV = style.m_backdropSpriteUV;
		}
		
		text.m_rect = style.m_textImageRect;
		
		m_continueText.transform.localPosition = style.m_continueSpriteOffset;
	}
	
	
	protected virtual void _ShowMessage(PopupMessage pm, OnMessageCleared callbackFunc)
	{
		// A second message is refused, but its callback still runs at once so callers waiting on
		// it carry on.
		if (m_showing)
		{
			Debug.LogWarning("Was already showing a popup message.");
			
			if (callbackFunc != null) callbackFunc();
			
			return;
		}
		
		StartCoroutine( MessageCoroutine(pm, callbackFunc) );
	}
	
	
	protected virtual IEnumerator MessageCoroutine(PopupMessage pm, OnMessageCleared callbackFunc)
	{			
		int coroutineID = GetNewCoroutineID();
		
		m_showing = true;
		m_dismissable = false;
		m_dismissed = false;
		
		// IsOpen reports true while the object is on the Default layer.
		Layer.SetLayerRecursive(gameObject, Layer.Default);
		
		m_backdropSprite.FadeToSpriteUV(m_backdropSpriteUV, 0.25f);
	
		text.Visible = true;
		text.Text = LocalText.Get(pm.key);
		text.Image = pm.image;
		
		for (int i = 0; i < m_emitters.Length; ++i)
		{
			m_emitters[i].emit = true;
		}
		
		// m_dismissable stays false until this wait ends, so OnInputUp cannot dismiss during the
		// first 0.33 s.
		yield return new WaitForSeconds(0.33f);

		m_continueText.renderer.enabled = true;
		
		m_dismissable = true;
		
		// Polls once per frame until OnInputUp or _Clear sets m_dismissed.
		while (!m_dismissed)
		{
			yield return 1;
		}
		
		if (coroutineID == CurrentCoroutineID)
		{
			text.Visible = false;
			m_backdropSprite.FadeToSpriteUV(null, 0.25f);
			m_continueText.renderer.enabled = false;
			
			for (int i = 0; i < m_emitters.Length; ++i)
			{
				m_emitters[i].emit = false;
			}
			
			Layer.SetLayerRecursive(gameObject, Layer.IgnoreRaycast);

			m_showing = false;
			
			if (callbackFunc != null) callbackFunc();
		}
		
		yield break;
	}


	/// <summary>
	/// Only flags the dismissal; MessageCoroutine does the visual teardown when it next checks
	/// m_dismissed.
	/// </summary>
	protected void _Clear()
	{
		if (m_showing)
		{
            m_dismissed = true;
            m_showing = false;
		}
	}
	
	
	/// <summary>
	/// The first instance becomes the static one used by ShowMessage and Clear; later ones only
	/// log.
	/// </summary>
	protected virtual void Awake()
	{			
		if (s_instance == null)
			s_instance = this;
		else
			Debug.Log("Multiple instances of PopupMessageDisplay.");
		
		Layer.SetLayerRecursive(gameObject, Layer.IgnoreRaycast);
		
		for (int i = 0; i < m_emitters.Length; ++i)
		{
			m_emitters[i].emit = false;
		}
		
		text.Visible = false;
		m_backdropSprite.SetSpriteUV(null);
		m_continueText.renderer.enabled = false;
	}
	
	
	protected virtual void OnInputUp(Vector2 position)
	{
		if (m_dismissable)
			m_dismissed = true;
    }
}
