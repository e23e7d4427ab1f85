/*
 * Raises a static event with the quest text for the controller's current state, and raises it with
 * null when destroyed. m_text is synced through the controller's StandardSync.
 */
using UnityEngine;

public class QuestText : MonoBehaviour, IMetaStateControlled
{
	public delegate void QuestTextChangedHandler(TaggedText text);
	public static event QuestTextChangedHandler QuestTextChanged;
	
	public LinkedTaggedText[] m_text = new LinkedTaggedText[0];

	protected MetaState m_controller;
	public MetaState Controller
	{
		// In the editor outside play mode, the controller is looked up on every access; otherwise
		// it is looked up only when none is cached.
		get { if ((Application.isEditor && !Application.isPlaying) || !m_controller) { m_controller = MetaState.FindController(this.transform); } return m_controller; }
		set { m_controller = value; }
	}
	
	public void SyncToMetaState()
	{
		if (Controller == null) return;
		Controller.StandardSync(this, ref m_text, ltt => ltt.text = null);
	}
	
	protected void Reset()
	{
		m_text = new LinkedTaggedText[0];
		SyncToMetaState();
	}
	
	public void OnMetaStateChange()
	{
		if (Controller == null)
		{
			Debug.LogWarning(this.name + " cannot handle callback without MetaState component");
			return;
		}
		
		// Controller.State indexes m_text directly, so m_text needs an entry for every state.
		TaggedText text = m_text[Controller.State].text;
		if (QuestTextChanged != null)
		{
			QuestTextChanged(text);
		}
	}
	
	protected void OnDestroy()
	{
		if (QuestTextChanged != null)
		{
			QuestTextChanged(null);
		}
	}
}
