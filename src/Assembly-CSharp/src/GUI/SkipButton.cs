/*
 * Static Show and Hide toggle the registered button: visible and raycastable on the Default layer,
 * or with its renderers off on IgnoreRaycast. Awake registers the instance and starts it hidden,
 * so static calls made before that Awake reach a null instance.
 */
using UnityEngine;

[AddComponentMenu("GUI/Skip Button")]
public class SkipButton : MonoBehaviour
{
	public static SkipButton m_instance;
	public float m_fadeTime;
	
	protected bool m_enabled = false;
	
	protected SpriteUV m_spriteUV;
	
	public static void Show()
	{
		m_instance.InstanceShow();
	}
	
	public static void Hide()
	{
		m_instance.InstanceHide();
	}
	
	public static bool IsHovered()
	{
		// IsHovered is true only when HybridInput last hovered this button's own object, not one
		// of its children.
		return HybridInput.LastHovered == m_instance.gameObject;
	}
	
	public void OnInputUp()
	{
		SkipManager.TriggerSkip();
	}
	
	protected void Awake()
	{
		m_instance = this;
		
		Sprite s = GetComponent<Sprite>();
		if (s != null)
		{
			m_spriteUV = s.m_spriteUV;
		}
		
		Hide();
	}
	
	protected void InstanceShow()
	{
		Layer.SetLayerRecursive(this.gameObject, Layer.Default);
		
		m_enabled = true;
		
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = true;
	}
	
	protected void InstanceHide()
	{
		Layer.SetLayerRecursive(this.gameObject, Layer.IgnoreRaycast);
		
		m_enabled = false;
		
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = false;
	}
}
