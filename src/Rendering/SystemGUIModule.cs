/*
 * A module counts as Showing when SystemGUI's current mode matches one of its ActiveModes.
 * Subclasses supply the modes and DrawGUI, and may override HandleEscape.
 */
using UnityEngine;

public abstract class SystemGUIModule : MonoBehaviour {
	public abstract string[] ActiveModes { get; }
	
	public bool Showing {
		get {
			string currentMode = SystemGUI.GetCurrentMode();
			for(int i = 0; i < ActiveModes.Length; i++) {
				if(currentMode == ActiveModes[i]) {
					return true;
				}
			}
			return false;
		}
	}
	
	public virtual void HandleEscape() {
	}
	
	public abstract void DrawGUI();
}
