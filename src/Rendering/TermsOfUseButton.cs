/*
 * On Awake, adds a localized Terms of Use button to the configured menu; when the internet check
 * returns true, a press records an analytics event and opens the terms.
 */
using UnityEngine;

public class TermsOfUseButton : MonoBehaviour {
	[Localizable]
	public const string kButtonKey = "Terms of Use";
	
	[SerializeField]
	protected SystemGUIMenuSignup m_menu;
	
	protected void Button() {
		if(GUILayout.Button(LocalText.Get(kButtonKey), SystemGUI.LocalButtonStyle)) {
			if(InternetChecker.TellMeIfTheresInternetAndShowAnAlertIfNot()) {
				BFGLib.FlurryEvent("Opened Terms of Use");
				BFGLib.ShowTermsOfUse();
			}
		}
	}
	
	protected void Awake() {
		m_menu.menu.AddButton(Button, m_menu.drawOrder);
	}
}
