/*
 * Confirmation dialog for the profiles/confirmDelete mode: it reads the static ProfileToDelete,
 * set elsewhere, and pops back to the previous state after either choice.
 */
using UnityEngine;

public class ProfileDeleteWindow : SystemGUIModule {
	[Localizable]
	public const string kDeleteQueryKey = "Are you sure you want to delete this profile?";
	[Localizable]
	public const string kDeleteConfirmKey = "Yes, delete";
	[Localizable]
	public const string kDeleteCancelKey = "No, don't delete";

	[SerializeField]
	protected float m_width;

	public static UserProfile ProfileToDelete { get; set; }
	
	public override string[] ActiveModes
	{
		get
		{
			return new string[] { "profiles/confirmDelete" };
		}
	}

	public override void DrawGUI()
	{
		// With no target profile, the dialog closes itself at once instead of drawing.
		if(ProfileToDelete == null)
		{
			SystemGUI.PopState();
			return;
		}

		SystemGUI.StartFlexibleCenteredBox(m_width);
		GUILayout.Label(LocalText.Get(kDeleteQueryKey), SystemGUI.LocalLabelStyle);

		// Saves and restores GUI.color so that only the profile name is drawn red.
		Color c = GUI.color;
		GUI.color = Color.red;
		GUILayout.Label(ProfileToDelete.Name, SystemGUI.LocalLabelStyle);
		GUI.color = c;

		if(GUILayout.Button(LocalText.Get(kDeleteConfirmKey), SystemGUI.LocalButtonStyle))
		{
			ProfileToDelete.Delete();
			SystemGUI.PopState();
		}
		if(GUILayout.Button(LocalText.Get(kDeleteCancelKey), SystemGUI.LocalButtonStyle))
		{
			SystemGUI.PopState();
		}

		SystemGUI.EndFlexibleCenteredBox();
	}
}
