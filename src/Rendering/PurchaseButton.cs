/*
 * On Awake, registers its Button draw callback with the configured menu, which calls it in
 * drawOrder sequence.
 */
using UnityEngine;

public class PurchaseButton : MonoBehaviour {
	[Localizable]
	public const string kFullVersionKey = "Unlock";

	[SerializeField]
	protected SystemGUIMenuSignup m_menu;
	
	[SerializeField]
	protected OptionBool m_fullVersionOption;
	
	protected void Button() {
	}
	
	protected void Awake() {
		m_menu.menu.AddButton(Button, m_menu.drawOrder);
	}
}
