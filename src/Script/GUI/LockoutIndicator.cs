using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("GUI/Lockout Indicator")]
public class LockoutIndicator : MonoBehaviour
{	
	protected bool m_showing;
	
	// Used to suppress the lockout indicator. If at least one suppressor is in the
	// list, the indicator will be suppressed if the player is locked out.
	protected static List<Object> m_suppressors = new List<Object>();
	
	public static void AddSuppressor(Object obj)
	{
		m_suppressors.Add(obj);
	}
	
	public static void RemoveSuppressor(Object obj)
	{
		m_suppressors.Remove(obj);
	}
	
	protected void Update()
	{
		if (Cheats.m_showCheatPanel)
		{
			Hide();
		}
		else if (SkippableLockout.Active)
		{
			if (SkipButton.IsHovered() || m_suppressors.Count > 0)
			{
				Hide();
			}
			else
			{
				Show();
			}
		}
		else
		{
			Hide();
		}
		
		if (m_showing)
		{
			// The caller of this function controls the z-value.
			transform.position = new Vector3(HybridInput.LastInputPosition.x, HybridInput.LastInputPosition.y, transform.position.z);
		}        
    }
    
    protected void Show()
    {
        if (m_showing) return;
        
        m_showing = true;
        Screen.showCursor = false;
        renderer.enabled = true;
    }
    
    protected void Hide()
    {
        if (!m_showing) return;
        
        m_showing = false;
        Screen.showCursor = true;
        renderer.enabled = false;
    }
	
	// Prune null references after all scene initializations for the new character.
	protected void OnLevelWasLoaded()
	{
		m_suppressors.RemoveAll(x => x == null);
	}
}
