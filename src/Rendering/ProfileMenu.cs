/*
 * Draws the profile chooser for the "profiles" mode. Each listed profile gets a button that makes
 * it current and pops back, plus a delete button that records it and pushes the confirm-delete
 * state. A new-profile button appears while there is room, and Cancel appears only when a profile
 * is already current.
 */
using UnityEngine;

public class ProfileMenu : SystemGUIModule {
	[Localizable]
	public const string kChooseProfileInstructionsKey = "Choose a Profile";
	[Localizable]
	public const string kNewProfileKey = "New Profile";
	[Localizable]
	public const string kCancelKey = "Cancel";

	[SerializeField]
	protected float m_profilesWidth;

	[SerializeField]
	protected int m_maxProfiles;

	public override string[] ActiveModes {
		get {
			return new string[] { "profiles" };
		}
	}

	public override void DrawGUI() {
		SystemGUI.StartFlexibleCenteredBox(m_profilesWidth);
		GUILayout.Label(LocalText.Get(kChooseProfileInstructionsKey), SystemGUI.LocalLabelStyle);
		
		UserProfile[] prof = ProfileManager.Profiles;
		
		// Mathf.Min caps the rows; for example, 5 profiles with m_maxProfiles 3 draws 3 rows.
		for(int i = 0; i < Mathf.Min(prof.Length, m_maxProfiles); i++) {
			GUILayout.BeginHorizontal();
			if(GUILayout.Button(prof[i].Name, SystemGUI.LocalButtonStyle)) {
				ProfileManager.CurrentProfile = prof[i];
				SystemGUI.PopState();
			}				
			// The button has no text; the "DeleteButton" skin style supplies its look.
			if(GUILayout.Button(string.Empty, "DeleteButton")) {
				ProfileDeleteWindow.ProfileToDelete = prof[i];
				SystemGUI.PushState("profiles/confirmDelete");
			}
			GUILayout.EndHorizontal();
		}
	
		if(ProfileManager.Profiles.Length < m_maxProfiles) {
			GUILayout.Space(50.0f);
				if(GUILayout.Button(LocalText.Get(kNewProfileKey), SystemGUI.LocalButtonStyle)) {
				SystemGUI.PushState("profiles/createNew");
			}
		}
		// Cancel is offered only when popping back would leave a current profile in place.
		if(ProfileManager.CurrentProfile != null) {
			if(GUILayout.Button(LocalText.Get(kCancelKey), SystemGUI.LocalButtonStyle)) {
				SystemGUI.PopState();
			}
		}
		SystemGUI.EndFlexibleCenteredBox();
	}
}
