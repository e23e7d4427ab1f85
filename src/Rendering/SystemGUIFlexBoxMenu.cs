/*
 * Draws every registered button, in list order, inside a flexible centered box as wide as m_area.
 */
using UnityEngine;

public class SystemGUIFlexBoxMenu : SystemGUIMenu {
	public override void DrawGUI() {
		SystemGUI.StartFlexibleCenteredBox(m_area.width);
		foreach(var button in m_buttons) {
			button.drawFunction();
		}
		SystemGUI.EndFlexibleCenteredBox();	
	}
}
