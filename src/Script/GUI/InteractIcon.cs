using UnityEngine;

[AddComponentMenu("")]
public class InteractIcon : MonoBehaviour
{
	public float m_fadeInTime = 0.1f;
	public float m_fadeOutTime = 0.5f;
	
	protected float m_targetAlpha;
	protected float m_currentAlpha;
	protected bool m_fadeIn;
	protected bool m_fadeOut;
	protected bool m_premultiplied;
	
	public void Show()
	{
		m_targetAlpha = 0.7f;
		m_fadeIn = true;
		m_fadeOut = false;
	}
	
	public void Hide()
	{
		m_targetAlpha = 0.0f;
		m_fadeIn = false;
		m_fadeOut = true;
	}
	
	protected void Update()
	{
		if (m_fadeOut)
		{
			if (m_currentAlpha > m_targetAlpha)
			{
				m_currentAlpha -= Time.deltaTime / m_fadeOutTime;
			}
			else
			{
				Destroy(this.transform.parent.gameObject);
			}
		}
		
		if (m_fadeIn)
		{
			if (m_currentAlpha < m_targetAlpha)
			{
				m_currentAlpha += Time.deltaTime / m_fadeInTime;
			}
			else
			{
				m_fadeIn = false;
				m_currentAlpha = m_targetAlpha;
			}
		}

		Animation a = renderer.animation;
		
		// All fine and dandy, but this fails on any standard minigame that doesn't
		// use these premultiplied shaders, because those are placed on the parent.
		if (!a) a = renderer.transform.parent.animation;
		
		if (m_fadeIn || m_fadeOut)
		{
			// Fade icon in/out

			if (m_premultiplied) {
				renderer.material.color = new Color(m_currentAlpha, m_currentAlpha, m_currentAlpha, 0.0f) * 0.5f;
				if (a) a.Stop();
			} else {
				renderer.material.color = new Color(1.0f, 1.0f, 1.0f, m_currentAlpha) * 0.5f;
			}
		}
		else
		{
			// Animate
			if (a) a.Play();
		}
	}
	
	protected void Start()
	{
		m_premultiplied = renderer.material.shader.name.ToLower().Contains("premultiplied");

		// HACK: In case we have additive shader
		if (m_premultiplied)
		{
			renderer.material.color = new Color(0.0f, 0.0f, 0.0f, 0.0f) * 0.5f;
		}
		else
		{
			renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f) * 0.5f;
		}
	}
}
