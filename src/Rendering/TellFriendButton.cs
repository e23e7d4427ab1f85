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
}
