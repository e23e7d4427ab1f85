using UnityEngine;

public class StateChangeButtonWithFlags : StateChangeButton {
	[SerializeField]
	protected bool m_showOnDesktop;
	
	[SerializeField]
	protected bool m_showOnIOS;
	
	[SerializeField]
	protected bool m_showOnAndroid;
	
	[SerializeField]
	protected bool m_BFGOnly;
	
	protected override void Awake() {
		if(m_showOnDesktop) {
			if(!m_BFGOnly || BFGLibSettings.EnableBFGLib) {
				m_menu.menu.AddButton(Button, m_menu.drawOrder);
			}
		}
	}
}
