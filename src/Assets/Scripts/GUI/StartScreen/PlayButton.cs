/*
 * Adds Play/Continue and New Game buttons to a signup menu. Awake registers Button with the menu,
 * and Button picks its labels from the saved profile location. StartGame clears the GUI state
 * stack and loads, through black, either the saved location or the start scene when none is saved.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour {
	[Localizable]
	public const string kPlayButtonKey = "Play";
	[Localizable]
	public const string kNewGameButtonKey = "New Game";
	[Localizable]
	public const string kContinueButtonKey = "Continue";

	[SerializeField]
	protected SystemGUIMenuSignup m_menu;

	[SerializeField]
	protected string m_startScene;
	[SerializeField]
	protected StateString m_profileLocationVar;

	protected virtual void Button()
	{
		// When multiple profiles are allowed, Play always shows and New Game never does.
		bool startNewGame = ProfileSettings.AllowMultipleProfiles || m_profileLocationVar.Value == string.Empty;

		if(GUILayout.Button(LocalText.Get(startNewGame ? kPlayButtonKey : kContinueButtonKey), SystemGUI.LocalButtonStyle))
		{
			// A corrupted current profile is repaired instead of starting, so that click does not
			// also start the game.
			if(ProfileManager.CurrentProfile.Corrupted)
				ProfileManager.EnsureProfilesValid();
			else
				StartGame();
		}

		if(!startNewGame)
		{
			if(GUILayout.Button(LocalText.Get(kNewGameButtonKey)))
			{
				ConfirmNewGameWindow.StartGame = StartGame;
				SystemGUI.PushState("confirmNewGame");
			}
		}
	}

	protected void Awake()
	{
		m_menu.menu.AddButton(Button, m_menu.drawOrder);
	}

	protected virtual void StartGame()
	{
		SystemGUI.SetStateStack(new string[0]);
		
		string loc = m_profileLocationVar.Value;
		if(loc == string.Empty)
			SceneLoader.LoadSceneThroughBlack(m_startScene);
		else
			SceneLoader.LoadSceneThroughBlack(loc);
	}
}
