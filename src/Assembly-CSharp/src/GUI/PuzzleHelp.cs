/*
 * Shows a help button only while the statically registered puzzle reports that help is available,
 * and hides it by shifting it 500 units right. Setting RegisteredPuzzle refreshes the first
 * instance created, and a press calls the puzzle's help request.
 */
using UnityEngine;

[AddComponentMenu("GUI/Puzzle Help Button")]
public class PuzzleHelp : Button3D
{
	static PuzzleHelp s_instance;
	static Puzzle s_currentPuzzle;
	
	Vector3 m_originalPosition;
	
	public static Puzzle RegisteredPuzzle 
	{ 
		get { return s_currentPuzzle; }
		set 
		{
			s_currentPuzzle = value;
			if (s_instance) s_instance.UpdateDisplay();
		}
	}
	
	void OnButtonPressed()
	{
		if (RegisteredPuzzle != null)
		{
			RegisteredPuzzle.OnHelpRequest();
		}
	}
	
	void UpdateDisplay()
	{
		if (gameObject.activeInHierarchy)
		{
			if (RegisteredPuzzle == null || !RegisteredPuzzle.HelpAvailable)
			{
				// The offset is measured from the position recorded in Awake, so setting
				// m_originalPosition again restores it exactly.
				transform.position = m_originalPosition + Vector3.right * 500;
			}
			else
			{
				transform.position = m_originalPosition;
			}
		}
	}
	
	void OnLevelWasLoaded()
	{
		UpdateDisplay();
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		if (s_instance == null)
		{
			s_instance = this;
		}
		else
		{
			Debug.LogWarning("Multiple instances of PuzzleHelp");
		}
		
		m_originalPosition = transform.position;
		UpdateDisplay();
	}
}
