/*
 * Moves down by one ButtonHeight for each true StateBool in FoundVars. It recounts whenever a
 * subscribed state changes and unsubscribes when destroyed.
 */
using UnityEngine;

public class SlidingButton : MonoBehaviour, IStateListener 
{
	public StateBool[] FoundVars;
	public float ButtonHeight;
	
	private int m_nActiveVars;
	
	public int ActiveVars
	{
		get { return m_nActiveVars; }
	}
	
	protected virtual void Start()
	{
		foreach (StateBool sv in FoundVars)
		{
			StateManager.Subscribe(sv, this);
		}
		
		FindActiveVars();
	}
	
	void OnDestroy()
	{
		foreach (StateBool sv in FoundVars)
		{
			StateManager.Unsubscribe(sv, this);
		}
	}
	
	public void OnStateChange()
	{
		FindActiveVars();
	}
	
	void FindActiveVars()
	{
		int nOldActiveVars = m_nActiveVars;
		m_nActiveVars = 0;
		foreach (StateBool sv in FoundVars)
		{
			if (sv.Value)
				++m_nActiveVars;
		}
		
		OnActiveVarsChanged(m_nActiveVars, nOldActiveVars);
	}
	
	protected virtual void OnActiveVarsChanged(int a_nActiveVars, int a_nOldActiveVars)
	{
		// Undoes the old offset, then applies the new one. For example, going from 1 to 3 active
		// vars with a height of 20 moves the button down by 40 in total.
		transform.position += Vector3.up * (float)a_nOldActiveVars * ButtonHeight;
		transform.position -= Vector3.up * (float)a_nActiveVars * ButtonHeight;
	}
	
}
