/*
 * Drawn in the "unavailableContent" mode as a centered message with an Ok button. Ok clears
 * SystemGUI's NotifyProfilesCorrupted flag and replaces the whole state stack with just "main", so
 * no earlier state remains to pop back to.
 */
using UnityEngine;

public class UnavailableContentWindow : SystemGUIModule {
	[Localizable]
	public const string kUnavailableContentKey = "This profile has progressed beyond the content available in this version of the game.";
	[Localizable]
	public const string kOkKey = "Ok";

	[SerializeField]
	protected float m_width;
	
	public override string[] ActiveModes {
		get {
			return new string[] { "unavailableContent" };
		}
	}
	
	public override void DrawGUI() {
		SystemGUI.StartFlexibleCenteredBox(m_width);
		GUILayout.Label(LocalText.Get(kUnavailableContentKey));
		if(GUILayout.Button(LocalText.Get(kOkKey))) {
			SystemGUI.NotifyProfilesCorrupted = false;
			SystemGUI.SetStateStack(new string[] { "main" });
		}
		SystemGUI.EndFlexibleCenteredBox();
	}
}
