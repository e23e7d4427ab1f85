/*
 * Adds a Rate button to the configured menu that is drawn only while BFGLib is enabled and not yet
 * rated; pressing it shows the rating teaser.
 */
using UnityEngine;

public class RatingButton : MonoBehaviour {
	[SerializeField]
	protected SystemGUIMenuSignup m_menu;
	
	public void Button() {
		if(BFGLibSettings.EnableBFGLib && !BFGLib.AlreadyRated) {
			if(GUILayout.Button("Rate")) {
				RatingTeaser.ShowTeaser();
			}
		}
	}
	
	protected void Awake() {
		m_menu.menu.AddButton(Button, m_menu.drawOrder);
	}
}
