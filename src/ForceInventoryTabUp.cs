/*
 * Forces the inventory tab to show or not, according to a bool picked by the controlling meta
 * state's current state.
 */
using UnityEngine;

public class ForceInventoryTabUp : MonoBehaviour, IMetaStateControlled
{

    public LinkedBool[] m_bools;
    protected MetaState m_controller;

    public MetaState Controller
    {
        get
        {
            // In edit mode the controller is found anew on each access; in play mode it is cached
            // once found.
            if ((Application.isEditor && !Application.isPlaying) || !m_controller)
            {
                m_controller = MetaState.FindController(transform);
            }
            return m_controller;
        }
        set
        {
            m_controller = value;
        }
    }
    
    public void SyncToMetaState()
    {
        if (Controller == null)
        {
            return;
        }
        Controller.StandardSync<LinkedBool>(this, ref m_bools);
    }
    
    protected void Reset()
    {
        m_bools = new LinkedBool[0];
        SyncToMetaState();
    }

    public void OnMetaStateChange()
    {
        if (Controller == null)
        {
            Debug.LogWarning(name + " cannot handle callback without MetaState component");
            return;
        }
        // Indexes m_bools by the current state, so every state must have a matching entry.
        InventoryTab.ForceShow = m_bools[Controller.State].val;
    }
}
