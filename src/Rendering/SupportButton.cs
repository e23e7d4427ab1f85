/*
 * On Awake, adds a localized Support button to the configured menu; a press opens BFGLib support
 * only when the internet check returns true.
 */
using UnityEngine;

public class SupportButton : MonoBehaviour {
	[Localizable]
	public const string kSupportKey = "Support";
	
	[SerializeField]
	protected SystemGUIMenuSignup m_menu;
	
	protected void Button() {
		if(GUILayout.Button(LocalText.Get(kSupportKey), SystemGUI.LocalButtonStyle)) {
			if(InternetChecker.TellMeIfTheresInternetAndShowAnAlertIfNot()) {
				BFGLib.ShowSupport();
			
			}
		}
	}
	
	protected void Awake() {
		m_menu.menu.AddButton(Button, m_menu.drawOrder);
	}
}
