/*
 * Opens the in-game menu through SystemGUI when OnButtonPressed is invoked.
 */
using UnityEngine;

[AddComponentMenu("GUI/Menu Button")]
public class MenuButton : MonoBehaviour
{	
	public void OnButtonPressed()
	{	
		SystemGUI.StartInGameMenu();
	}
}
