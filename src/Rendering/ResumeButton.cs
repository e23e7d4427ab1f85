/*
 * Adds a localized resume button to the menu set in m_menu when Awake runs; clicking the button
 * calls SystemGUI.PopState.
 */
using UnityEngine;

public class ResumeButton : MonoBehaviour {
	[Localizable]
	public const string kResumeKey = "Resume Game";
	
	[SerializeField]
	protected SystemGUIMenuSignup m_menu;
	
	protected void Button() {
		if(GUILayout.Button(LocalText.Get(kResumeKey), SystemGUI.LocalButtonStyle)) {
			SystemGUI.PopState();
		}
	}
	
	protected void Awake() {
		m_menu.menu.AddButton(Button, m_menu.drawOrder);
	}
}
