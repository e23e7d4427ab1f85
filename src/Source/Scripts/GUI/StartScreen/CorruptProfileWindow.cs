/*
 * Shows the corrupted-profile notice while the GUI is in corruptedProfile mode; on Ok it clears
 * the notify flag and resets the state stack.
 */
using UnityEngine;

public class CorruptProfileWindow : SystemGUIModule
{
	[Localizable]
	public const string kCorruptProfileKey = "One or more profiles are corrupted. The corrupted profiles have been lost.";
	[Localizable]
	public const string kOkKey = "Ok";

	[SerializeField]
	protected float m_width;

	public override string[] ActiveModes
	{
		get
		{
			return new string[] { "corruptedProfile" };
		}
	}

	public override void DrawGUI()
	{
		SystemGUI.StartFlexibleCenteredBox(m_width);
		GUILayout.Label(LocalText.Get(kCorruptProfileKey));

		if(GUILayout.Button(LocalText.Get(kOkKey)))
		{
			SystemGUI.NotifyProfilesCorrupted = false;
			// Returns to main if a current profile exists, else to the profile list if any
			// profiles remain, else to profile creation.
			if(ProfileManager.CurrentProfile != null)
				SystemGUI.SetStateStack(new string[] { "main" });
			else if(ProfileManager.Profiles.Length > 0)
				SystemGUI.SetStateStack(new string[] { "main", "profiles" });
			else
				SystemGUI.SetStateStack(new string[] { "main", "profiles/createNew" });
		}

		SystemGUI.EndFlexibleCenteredBox();
	}
}
