/*
 * Adds a menu button that logs an event and opens the privacy policy; the internet check runs only
 * after a click and blocks opening if it fails.
 */
using UnityEngine;

public class PrivacyPolicyButton : MonoBehaviour {
	[Localizable]
	public const string kButtonKey = "Privacy Policy";

	[SerializeField]
	protected SystemGUIMenuSignup m_menu;

	protected void Button()
	{
		if(GUILayout.Button(LocalText.Get(kButtonKey), SystemGUI.LocalButtonStyle) && InternetChecker.TellMeIfTheresInternetAndShowAnAlertIfNot())
		{
			BFGLib.FlurryEvent("Opened Privacy Policy");
			BFGLib.ShowPrivacyPolicy();
		}
	}
	
	protected void Awake()
	{
		m_menu.menu.AddButton(Button, m_menu.drawOrder);
	}
}
