/*
 * Adds a localized exit button to the menu set in m_menu when Awake runs; clicking the button
 * quits the application.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour {
	[Localizable]
	public const string kExitKey = "Exit";
	
	[SerializeField]
	protected SystemGUIMenuSignup m_menu;
	
	protected void Button() {
		if(GUILayout.Button(LocalText.Get(kExitKey), SystemGUI.LocalButtonStyle)) {
			Application.Quit();
		}
	}
	
	protected void Awake() {
		m_menu.menu.AddButton(Button, m_menu.drawOrder);
	}
}
