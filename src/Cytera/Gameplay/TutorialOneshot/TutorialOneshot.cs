using UnityEngine;

public class TutorialOneshot : MonoBehaviour
{
	// Tutorial activates if at least this number of the given state vars are true
	[SerializeField]
	protected StateBool[] m_boolVars;
	[SerializeField]
	protected int m_numBoolsRequired;
	
	// State container for showing the tutorial only once. Should be a dedicated state var for this
	[SerializeField]
	protected StateBool m_neverAgainVar;
	
	// The PopupMessage to show when appropriate
	[SerializeField]
	protected PopupMessage m_popup;
	
	protected void Start()
	{
		if (m_neverAgainVar.Value)
			return;
		
		// Check if received enough bonus items...
		int numBonusItems = 0;
		foreach (StateBool stateBool in m_boolVars)
		{
			if (stateBool.Value)
				numBonusItems++;
		}
		if (numBonusItems >= m_numBoolsRequired)
		{
			PopupMessageDisplay.ShowMessage(m_popup);
			m_neverAgainVar.Value = true;
		}
	}
}
