/*
 * Sends OnButtonPressed on input release, but only while the GUI is interactive.
 */
using UnityEngine;

[AddComponentMenu("GUI/Button 3D")]
public class Button3D : GameGUIItem //IMPLEMENTS -> OnButtonPressed
{		
	void OnInputUp()
	{
		if (GameGUIManager.Interactive)
		{
			this.SendMessage("OnButtonPressed");
		}
    }
}
