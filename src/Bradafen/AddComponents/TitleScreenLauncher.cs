/*
 * Waits m_delayBeforeMenuAppears seconds, then starts the main menu and hides the game GUI; Start
 * runs as a coroutine so the wait doesn't block.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("GUI/Title Screen")]
public class TitleScreenLauncher : MonoBehaviour {
	[SerializeField]
	private float m_delayBeforeMenuAppears;
	
	IEnumerator Start() {
		yield return new WaitForSeconds(m_delayBeforeMenuAppears);
		SystemGUI.StartMainMenu();
		GameGUIManager.Visible = false;
	}
}
