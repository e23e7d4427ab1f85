/*
 * A named menu module whose buttons are draw callbacks registered by other components. DrawGUI
 * calls them in ascending drawOrder inside m_area, and m_fillFromBottom pushes them to the bottom.
 */
using System.Collections.Generic;
using UnityEngine;

public class SystemGUIMenu : SystemGUIModule {
	public delegate void MenuButtonDrawFunction();
	protected struct MenuButtonInfo {
		public MenuButtonDrawFunction drawFunction;
		public float drawOrder;
		public MenuButtonInfo(MenuButtonDrawFunction drawFunction, float drawOrder) {
			this.drawFunction = drawFunction;
			this.drawOrder = drawOrder;
		}
	}
	protected List<MenuButtonInfo> m_buttons = new List<MenuButtonInfo>();

	public override string[] ActiveModes {
		get {
			return new string[]{m_menuName};
		}
	}
	
	[SerializeField]
	protected string m_menuName;
	
	[SerializeField]
	protected ScriptableRect m_area;
	
	[SerializeField]
	protected bool m_fillFromBottom;
	
	public override void DrawGUI() {
		GUILayout.BeginArea(m_area);
		if(m_fillFromBottom) {
			GUILayout.FlexibleSpace();
		}
		foreach(var button in m_buttons) {
			button.drawFunction();
		}
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Inserts after every entry whose drawOrder is less than or equal, so ties keep registration
	/// order; for example, new order 3 into [1,3,5] lands at index 2.
	/// </summary>
	public virtual void AddButton(MenuButtonDrawFunction func, float drawOrder) {
		int insertionSpot = 0;
		for(int i = 0; i < m_buttons.Count; i++) {
			if(drawOrder < m_buttons[i].drawOrder) {
				break;
			} else {
				insertionSpot = i+1;
			}
		}
		m_buttons.Insert(insertionSpot, new MenuButtonInfo(func, drawOrder));
	}
	
	public override void HandleEscape() {
		// No op.
	}
}
