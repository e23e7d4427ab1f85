/*
 * On Awake, adds a localized Tell a Friend button to the configured menu; a press logs the tap
 * through BFGLib, then opens its friend-tell sender.
 */
using UnityEngine;

public class TellFriendButton : MonoBehaviour {
	[Localizable]
	public const string kSendFriendTellKey = "Tell a Friend";
	
	[Localizable]
	public const string kOkKey = "Ok";
	
	[SerializeField]
	protected SystemGUIMenuSignup m_menu;

	protected void Button() {
		if(GUILayout.Button(LocalText.Get(kSendFriendTellKey), SystemGUI.LocalButtonStyle)) {
			BFGLib.LogTellAFriendTapped();
			BFGLib.SendFriendTell();
		}
	}	
	
	protected void Awake() {
		m_menu.menu.AddButton(Button, m_menu.drawOrder);
	}
}
