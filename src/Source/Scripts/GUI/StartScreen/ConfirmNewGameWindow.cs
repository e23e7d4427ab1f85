/*
 * Asks for confirmation before starting a new game in the "confirmNewGame" mode. Yes deletes the
 * current profile and creates a new one with the same name, or an unnamed one if there is no
 * current profile. It then starts the game through the static StartGame callback, unless the new
 * profile is corrupted, in which case it hands over to ProfileManager.EnsureProfilesValid. No and
 * Escape both pop the GUI state.
 */
using UnityEngine;

public class ConfirmNewGameWindow : SystemGUIModule {
	[Localizable]
	public const string kDeleteQueryKey = "Are you sure you want to start a new game?\nThe current story progress will be lost.";
	[Localizable]
	public const string kDeleteConfirmKey = "Yes";
	[Localizable]
	public const string kDeleteCancelKey = "No";

	public delegate void StartGameAction();
	/// <summary>
	/// Assigned by other code; it is invoked only after a new profile has been created without
	/// corruption.
	/// </summary>
	public static StartGameAction StartGame { get; set; }

	[SerializeField]
	protected float m_width;

	public override string[] ActiveModes
	{
		get
		{
			return new string[] { "confirmNewGame" };
		}
	}

	public override void DrawGUI()
	{
		SystemGUI.StartFlexibleCenteredBox(m_width);
		GUILayout.Label(LocalText.Get(kDeleteQueryKey), SystemGUI.LocalLabelStyle);

		if(GUILayout.Button(LocalText.Get(kDeleteConfirmKey), SystemGUI.LocalButtonStyle))
		{
			// Kill current profile, create a new one
			if(ProfileManager.CurrentProfile != null)
			{
				// The name is read before Delete so that the new profile can reuse it.
				string name = ProfileManager.CurrentProfile.Name;
				ProfileManager.CurrentProfile.Delete();
				ProfileManager.CurrentProfile = ProfileManager.CreateProfile(name);
			}
			else
			{
				ProfileManager.CurrentProfile = ProfileManager.CreateProfile(string.Empty);
			}

			if(ProfileManager.CurrentProfile.Corrupted)
				ProfileManager.EnsureProfilesValid();
			else
				StartGame();
		}
		if(GUILayout.Button(LocalText.Get(kDeleteCancelKey), SystemGUI.LocalButtonStyle))
		{
			SystemGUI.PopState();
		}

		SystemGUI.EndFlexibleCenteredBox();
	}

	public override void HandleEscape()
	{
		SystemGUI.PopState();
	}
}
