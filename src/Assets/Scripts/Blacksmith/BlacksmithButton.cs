/*
 * Forwards a press to one of the Blacksmith actions chosen by m_buttonType, ignoring it while a
 * found meta-state controller is not zoomed in.
 */
using UnityEngine;

public class BlacksmithButton : MonoBehaviour
{
	[SerializeField]
	protected Blacksmith m_blacksmith = null;
	[SerializeField]
	protected int m_buttonType = 0;
	
	public void OnInputDown(Vector2 pos)
	{
		MetaState controller = MetaState.FindController(this.transform);
		
		if (controller != null && controller.State != Level.States.ZoomedIn)
		{
			return;
		}
		
		// 0 is fire, 1 water and 2 bellows; any other value means anvil.
		if (m_buttonType == 0)
		{
			m_blacksmith.OnFireButton();
		}
		else if (m_buttonType == 1)
		{
			m_blacksmith.OnWaterButton();
		}
		else if (m_buttonType == 2)
		{
			m_blacksmith.OnBellowsButton();
		}
		else
		{
			m_blacksmith.OnAnvilButton();
		}
	}
}
