/*
 * On input release, closes all menu elements if there is no lockout, or exactly one lockout with
 * the manager's override set.
 */
using UnityEngine;

public class MenuElementCloseButton : MonoBehaviour
{
	
	public void OnInputUp()
	{
    if ( SkippableLockout.Count == 0 || SkippableLockout.Count == 1 && MenuElementManager.OverrideLockout )
    {
      MenuElementManager.DisableAllElements();
    }
	}
}
