/*
 * Draws a welcome panel in m_area showing the current profile's name, with a button that pushes
 * the "profiles" state. ActiveModes is empty unless multiple profiles are allowed, so with a
 * single profile the box never counts as Showing.
 */
using UnityEngine;

public class WelcomeBox : SystemGUIModule {
	public override string[] ActiveModes {
		get {
			if(ProfileSettings.AllowMultipleProfiles) {
				return new string[] {"main"};	
			} else {
				return new string[0];
			}
		}
	}
	[Localizable]
	public const string kWelcomeKey = "Welcome,";
	[Localizable]
	public const string kChangeProfileKey = "Not you?";
	
	[SerializeField]
	protected string m_welcomeWindowStyle;
	
	[SerializeField]
	protected ScriptableRect m_area;
	
	public override void DrawGUI() {
		GUILayout.BeginArea(m_area, GUI.skin.GetStyle(m_welcomeWindowStyle));
		
		GUILayout.Label(LocalText.Get(kWelcomeKey), SystemGUI.LocalLabelStyle);
		
		// With no current profile it shows a literal error label instead of reading Name.
		if(ProfileManager.CurrentProfile != null) {
			GUILayout.Label(ProfileManager.CurrentProfile.Name, SystemGUI.LocalLabelStyle);
		} else {
			GUILayout.Label("<ERROR>");
		}
		
		if(GUILayout.Button(LocalText.Get(kChangeProfileKey), SystemGUI.LocalButtonStyle)) {
			SystemGUI.PushState("profiles");
		}
		
		GUILayout.EndArea();
	}
}
