/*
 * Opens and closes a zoomup by animating this camera's pixel rect between a 2x2 pixel point at the
 * main camera's view of m_origin and m_openRect. The m_frame border is moved and scaled in step
 * with it. Each subtree under m_root is moved between dormant and open layers so the zoomup camera
 * renders only while open. The blocker's Z and layer are changed to cover input during
 * transitions. Current, Transitioning, the broadcast messages and the static events tell other
 * code when a zoomup is opening, open or closed. Open and Close each start a coroutine and do not
 * guard against overlapping calls.
 */
using UnityEngine;
using System.Collections;

// Single open zoomup.
// This is a runtime manipulation of the camera's viewport rect.
// Instead of having a second camera for each zoomup, one camera is adjusted to the necessary size, and the
// position is corrected for each.
// This also allows me to construct it with global coordinates and translate them to the proper viewport on
// the fly.
[AddComponentMenu("Zoomup/Zoomup")]
public class Zoomup : MonoBehaviour
{
	protected const int DefaultLayer = 0;
	protected const int BlockerHiddenLayer = 2;
	protected const int ZoomupOpenLayer = 8;
	protected const int ZoomupClosedLayer = 9;
	protected const int ZoomupDormantLayer = 10;
	protected const int ZoomupDormantClosedLayer = 11;
	
	public Transform m_origin;
	public Transform m_root;
	public GameObject m_blocker;
	
	public delegate void ZoomupEventHandler();
	
	public static event ZoomupEventHandler OnZoomupOpened;
	public static event ZoomupEventHandler OnZoomupClosed;
	
	public static Zoomup Current
	{
		get;
		private set;
	}
	
	public Transform m_frame;
	protected bool m_transitioning = false;
	public bool Transitioning
	{
		get
		{ return m_transitioning; }
	}
	public float m_zoomTime = 0.5f;
	/// <summary>
	/// The open rect is in pixels of the reference screen; Awake rescales it when the screen is not
	/// letterboxed.
	/// </summary>
	public Rect m_openRect = new Rect(192, 144, 640, 480);
	protected float m_zoomupAspect;
	
	[ContextMenu("Copy Open Rect to Camera")]
	public void CopyOpenRect()
	{
		// Turns the pixel rect into a normalized viewport rect. For a 1024x768 reference screen,
		// the default (192,144,640,480) becomes (0.1875, 0.1875, 0.625, 0.625).
		camera.rect = new Rect(m_openRect.x / Screenx.NormalScreen.width, m_openRect.y / Screenx.NormalScreen.height, m_openRect.width / Screenx.NormalScreen.width, m_openRect.height / Screenx.NormalScreen.height);
	}
	
	protected void Awake()
	{
		camera.enabled = false;
		foreach(MeshRenderer mr in m_frame.GetComponentsInChildren<MeshRenderer>())
		{
			mr.enabled = false;
		}
		
		// The zoomup starts closed, so the blocker is hidden and the tree is set to the dormant
		// layers.
		m_blocker.layer = BlockerHiddenLayer;
		SwitchFromZoomupLayer(m_root);
		
		if (SystemInfox.IsD3D)
		{
			// Under Direct3D the camera is shifted by half a unit on x and y.
			transform.Translate(new Vector3(0.5f, 0.5f));
		}
		
		if (Screenx.ScreenLetterboxed)
		{
			m_zoomupAspect = camera.aspect;
		}
		else
		{
			// Aspect and rect are scaled by the resolution ratio. For example, a ratio of (2,2)
			// turns the default rect into (384,288,1280,960) and leaves the aspect unchanged.
			m_zoomupAspect = camera.aspect * Screenx.ResolutionRatio.y / Screenx.ResolutionRatio.x;
			
			float x = m_openRect.x * Screenx.ResolutionRatio.x;
			float y = m_openRect.y * Screenx.ResolutionRatio.y;
			float width = m_openRect.width * Screenx.ResolutionRatio.x;
			float height = m_openRect.height * Screenx.ResolutionRatio.y;
			m_openRect = new Rect(x, y, width, height);
		}
	}
	
	protected void SetBlockerZ(float newZ)
	{
		Vector3 blockerPos = m_blocker.transform.position;
		blockerPos.z = newZ;
		m_blocker.transform.position = blockerPos;
	}
	
	public void Open()
	{
		StartCoroutine(_Open());
	}
	
	protected IEnumerator _Open()
	{
		m_transitioning = true;
		// Layers are switched first, so the zoomup camera sees the content from the first animated
		// frame.
		SwitchToZoomupLayer(m_root);
		m_root.BroadcastMessage("OnZoomupBeganOpening", null, SendMessageOptions.DontRequireReceiver);
		
		m_blocker.layer = DefaultLayer;
		// The blocker is pulled to -2000 during the animation and moved back to -1000 once open.
		SetBlockerZ(-2000.0f);
		foreach(MeshRenderer mr in m_frame.GetComponentsInChildren<MeshRenderer>())
		{
			mr.enabled = true;
		}
		camera.enabled = true;
		float startTime = Time.time;
		
		Vector2 screenPosition = Camera.main.WorldToScreenPoint(m_origin.position);
		// The zoom grows out of a 2x2 pixel rect at the point where the main camera sees m_origin.
		Rect originRect = new Rect(screenPosition.x, screenPosition.y, 2, 2);
		
		Vector3 frameOriginPosition = new Vector3(m_origin.position.x, m_origin.position.y, m_frame.position.z);
		Vector3 frameOpenPosition = new Vector3(transform.position.x, transform.position.y, m_frame.position.z);
		
		while((Time.time - startTime) < m_zoomTime)
		{
			// t is elapsed time over m_zoomTime. With the default 0.5 s, 0.25 s in gives t = 0.5
			// before SmoothStep01 eases it.
			float t = (Time.time - startTime) / m_zoomTime;
			t = Mathfx.SmoothStep01(t);
			camera.pixelRect = Mathfx.Lerp(originRect, m_openRect, t);
			// The aspect is set again every frame after pixelRect changes, keeping it at the value
			// worked out in Awake.
			camera.aspect = m_zoomupAspect;
			
			m_frame.position = Vector3.Lerp(frameOriginPosition, frameOpenPosition, t);
			m_frame.localScale = Vector3.one * t;
			
			yield return 0;
		}
		
		// The end state is set outright, because the loop exits before t reaches 1.
		camera.pixelRect = m_openRect;
		camera.aspect = m_zoomupAspect;
		
		m_frame.position = frameOpenPosition;
		m_frame.localScale = Vector3.one;
		
		// Current is set only after the animation, so listeners see a fully open zoomup.
		Current = this;
		m_root.BroadcastMessage("OnZoomupFinishedOpening", null, SendMessageOptions.DontRequireReceiver);
		if(OnZoomupOpened != null)
		{
			OnZoomupOpened();
		}
		m_transitioning = false;
		SetBlockerZ(-1000.0f);
	}
	
	// Go through the tree; switch default and dormant layers to the open layer, everything else to the closed layer
	protected void SwitchToZoomupLayer(Transform parent)
	{
		// Dormant maps to open and DormantClosed falls through to closed. SwitchFromZoomupLayer
		// maps open back to dormant and closed to DormantClosed, so an open and close cycle
		// returns each object to the layer it had.
		if(parent.gameObject.layer == DefaultLayer ||
			parent.gameObject.layer == ZoomupOpenLayer ||
			parent.gameObject.layer == ZoomupDormantLayer)
		{
			parent.gameObject.layer = ZoomupOpenLayer;
		}
		else
		{
			parent.gameObject.layer = ZoomupClosedLayer;
		}
		
		foreach(Transform child in parent)
		{
			SwitchToZoomupLayer(child);
		}
	}
	
	public Coroutine Close()
	{
		return StartCoroutine(_Close());
	}
	
	protected IEnumerator _Close()
	{
		SetBlockerZ(-2000.0f);
		
		m_transitioning = true;
		// Current is cleared at the start of closing, so no code treats a closing zoomup as the
		// open one.
		Current = null;
		float startTime = Time.time;
		
		Vector2 screenPosition = Camera.main.WorldToScreenPoint(m_origin.position);
		Rect originRect = new Rect(screenPosition.x, screenPosition.y, 2, 2);
		
		Vector3 frameOriginPosition = new Vector3(m_origin.position.x, m_origin.position.y, m_frame.position.z);
		Vector3 frameOpenPosition = new Vector3(transform.position.x, transform.position.y, m_frame.position.z);
		
		while((Time.time - startTime) < m_zoomTime)
		{
			float t = (Time.time - startTime) / m_zoomTime;
			t = Mathfx.SmoothStep01(t);
			camera.pixelRect = Mathfx.Lerp(m_openRect, originRect, t);
			camera.aspect = m_zoomupAspect;
			
			m_frame.position = Vector3.Lerp(frameOpenPosition, frameOriginPosition, t);
			// The frame shrinks from scale 1 to 0 as it slides back to the origin.
			m_frame.localScale = Vector3.one * (1 - t);
			
			yield return 0;
		}
		
		camera.pixelRect = originRect;
		camera.aspect = m_zoomupAspect;
		
		m_frame.position = frameOriginPosition;
		m_frame.localScale = Vector3.zero;
		foreach(MeshRenderer mr in m_frame.GetComponentsInChildren<MeshRenderer>())
		{
			mr.enabled = false;
		}
		// The camera and frame are hidden before the layers go dormant, so nothing renders content
		// in between.
		camera.enabled = false;
		m_blocker.layer = BlockerHiddenLayer;
		SwitchFromZoomupLayer(m_root);
		
		m_root.BroadcastMessage("OnZoomupFinishedClosing", null, SendMessageOptions.DontRequireReceiver);
		if(OnZoomupClosed != null)
		{
			OnZoomupClosed();
		}
		
		m_transitioning = false;
	}
	
	// Switch in reverse of what we did for SwitchToZoomupLayer.
	protected void SwitchFromZoomupLayer(Transform parent)
	{
		// Default and open objects become dormant, and everything else becomes DormantClosed,
		// mirroring SwitchToZoomupLayer.
		if(parent.gameObject.layer == DefaultLayer ||
			parent.gameObject.layer == ZoomupOpenLayer ||
			parent.gameObject.layer == ZoomupDormantLayer)
		{
			parent.gameObject.layer = ZoomupDormantLayer;
		}
		else
		{
			parent.gameObject.layer = ZoomupDormantClosedLayer;
		}
		
		foreach(Transform child in parent)
		{
			SwitchFromZoomupLayer(child);
		}
	}
}
