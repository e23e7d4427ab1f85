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
#if UNITY_IPHONE
		if(m_showOnIOS) {
#elif UNITY_ANDROID
		if(m_showOnAndroid) {
#else
		if(m_showOnDesktop) {
#endif
			if(!m_BFGOnly || BFGLibSettings.EnableBFGLib) {
				m_menu.menu.AddButton(Button, m_menu.drawOrder);
			}
		}
	}
}
