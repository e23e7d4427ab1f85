/*
 * Walks a tree of queue elements depth-first and yields only the elements that are Actions. Each
 * element's Children are spliced into the list right after it as the cursor leaves it.
 */
using System.Collections.Generic;

public class ActionFeed {
	public ActionFeed(ActionQueueElement[] actions) {
		m_actions = new List<ActionQueueElement>(actions);
	}
	
	public Action Current {
		get {
			if(m_currentIndex >= 0 && m_currentIndex < m_actions.Count) {
				return (Action) m_actions[m_currentIndex];
			} else {
				return null;
			}
		}
	}
	
	public bool MoveNext() {		
		while(true) {
			if(m_currentIndex < m_actions.Count) {
				if(m_currentIndex >= 0) {
					// Example: [A{B,C}, D] becomes [A,B,C,D] on leaving A, so B and C come next.
					m_actions.InsertRange(m_currentIndex+1, m_actions[m_currentIndex].Children);					
				}
				++m_currentIndex;
			} else {
				break;
			}
			
			if(m_currentIndex >= m_actions.Count || m_actions[m_currentIndex] as Action != null) {
				break;
			}
		}
		
		return m_currentIndex < m_actions.Count;
	}
	
	protected List<ActionQueueElement> m_actions;
	protected int m_currentIndex = -1;
}
