/*
 * Adds a "More Games" button to a menu in Awake at the configured draw order; clicking it calls
 * BFGLib.ShowMoreGames.
 */
using UnityEngine;

public class FreeGamesButton : MonoBehaviour {
	[Localizable]
	public const string kMoreGamesKey = "More Games";

	[SerializeField]
	protected SystemGUIMenuSignup m_menu;

	protected void Button()
	{
		if(GUILayout.Button(LocalText.Get(kMoreGamesKey), SystemGUI.LocalButtonStyle))
		{
			BFGLib.ShowMoreGames();
		}
	}
	
	protected void Awake()
	{
		m_menu.menu.AddButton(Button, m_menu.drawOrder);
	}
}
